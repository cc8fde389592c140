/*
 * Pairs a skin name with its list of slot-region pairs.
 */
using System.Collections.Generic;

public class ChangeSkinInfo
{
    public List<SlotRegionPair> pairs;
    public string skinName;
}

/*
 * Groups skin and slot name arrays with keyed and nested string lists.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class RoleTypeDelData
{
    public string[] skins;

    public string[] slots;

    public Dictionary<string, List<string>> bindIndxsDic;

    public List<List<string>> nums;
}

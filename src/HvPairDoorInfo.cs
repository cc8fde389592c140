/*
 * Door component that adds an id, a paired-door link and a state switch to the storey position,
 * and caches its RectTransform.
 */
#region

using UnityEngine;

#endregion

public class HvPairDoorInfo : HvStorey
{
    [HideInInspector] public RectTransform mRctTrans;

    public int id;
    public HvPairDoorInfo mPairDoor;
    public StateSwitchObj mdoorStateSwitch;

    public HvPairDoorInfo()
    {
    }

    public void Awake()
    {
        mRctTrans = GetComponent<RectTransform>();
    }
}

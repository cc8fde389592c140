/*
 * Base component holding two integer level values, which CloneStorey copies from another instance.
 */
using UnityEngine;

public class HvStorey : MonoBehaviour
{
    public int hlv;

    public int wlv;

    public virtual void CloneStorey(HvStorey storey)
    {

        hlv = storey.hlv;
        wlv = storey.wlv;
    }
}

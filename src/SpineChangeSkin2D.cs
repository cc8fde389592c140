using Spine.Unity;
using UnityEngine;

/// <summary>
/// Swaps single slot attachments on the character's SkeletonGraphic on this object (e.g. slot
/// "arm_r_item" shows region "arm_r_item_001").
/// </summary>
public class SpineChangeSkin2D : MonoBehaviour
{
    public void ChangeSkin(SlotRegionPair pair)
    {
        GetComponent<SkeletonGraphic>().Skeleton.SetAttachment(pair.slot, pair.region);
    }
}

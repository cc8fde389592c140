using Spine.Unity;
using UnityEngine;

/// <summary>
/// Swaps single slot attachments on a character's SkeletonGraphic (e.g. slot "arm_r_item" shows
/// region "arm_r_item_001"). The skeleton is the one on this object, else the first one below it.
/// </summary>
public class SpineChangeSkin2D : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;

    public void ChangeSkin(SlotRegionPair pair)
    {
        if (pair == null)
            return;
        if (skeletonGraphic == null)
        {
            skeletonGraphic = GetComponent<SkeletonGraphic>();
            if (skeletonGraphic == null)
                skeletonGraphic = GetComponentInChildren<SkeletonGraphic>(true);
        }
        if (skeletonGraphic == null)
        {
            Debug.LogError("SpineChangeSkin2D " + name + ": no SkeletonGraphic");
            return;
        }
        skeletonGraphic.Skeleton.SetAttachment(pair.slot, pair.region);
    }
}

/*
 * Adds per-effect timing, voices and butterfly reparenting to the tree-with-animals click
 * behaviour. Awake lets the base collect the child animators, then picks a default animation
 * length for the chosen effect and reuses it as the stagger interval when none was set. On click
 * the effect voice plays only if no animation is running. The base then starts the animations, and
 * its timer later calls OnAnimFinish, which clears isInAnim and returns the butterfly to its
 * parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class DumpyTreeEffectControl : TreeWithAnimalsControl
{

    public enum EffectType
    {
        None = 0,
        Ladybird = 1,
        Beetle = 2,
        Butterfly = 3,
        Marmot = 4,
    }
    public EffectType mEffectType;

    Transform butterfly;
    Transform butterflyOldParent;

    public override void Awake()
    {
        base.Awake();
        // Only a value still at -1 is replaced, and only if base.Awake found at least one
        // animator; None leaves it at -1.
        if (defaultAnimTime == -1 && anims.Count > 0)
        {
            if (mEffectType == EffectType.Ladybird)
            {
                defaultAnimTime = 4;
            }
            else if (mEffectType == EffectType.Beetle)
            {
                defaultAnimTime = 4;
            }
            else if (mEffectType == EffectType.Marmot)
            {
                defaultAnimTime = 3.5f;
            }
            else if (mEffectType == EffectType.Butterfly)
            {
                defaultAnimTime = 9;
            }
        }
        if (timeInterval < 0)
        {
            timeInterval = defaultAnimTime;
        }
        // The first collected animator is treated as the butterfly, and its original parent is
        // saved so OnAnimFinish can restore it.
        if (anims.Count > 0 && mEffectType == EffectType.Butterfly)
        {
            butterfly = anims[0].transform;
            butterflyOldParent = butterfly.parent;
        }
    }

    public override void OnClick(GameObject obj)
    {
        if (mEffectType == EffectType.Butterfly)
        {
            anims[0].transform.SetParent(transform);
        }
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickGrass);
        // isInAnim is read before base.OnClick sets it, so the voice plays only on a click that
        // starts a new run. Ladybird and Beetle share one voice, and Butterfly has none.
        if (!isInAnim)
        {
            if (mEffectType == EffectType.Ladybird)
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.ladyBirdVoice);
            }
            else if (mEffectType == EffectType.Beetle)
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.ladyBirdVoice);
            }
            else if (mEffectType == EffectType.Marmot)
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.marmotVoice1);
            }
        }
        base.OnClick(obj);
    }

    protected override void OnAnimFinish()
    {
        isInAnim = false;
        if (mEffectType == EffectType.Butterfly)
        {
            anims[0].transform.SetParent(butterflyOldParent);
        }
    }
}

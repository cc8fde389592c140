/*
 * Resettable trigger component: ShowTrigger plays the Animator state "play", and Reset returns it
 * to "idle" and stops the AudioSource.
 */
using DxLevelEditor;

#region


using UnityEngine;

#endregion

public class HvTriggerObj : HvStorey
{
    public Vector2 mTriggerPos;
    public int mCount;

    private Animator mAnimator;
    private AudioSource pAudio;

    public virtual void Reset()
    {
        Debug.Log("重置了" + this.gameObject.name);
        // Components are looked up on first use rather than in Awake, so Reset works even if it
        // runs first; a missing component is skipped.
        if (mAnimator == null)
        {
            mAnimator = this.gameObject.GetComponent<Animator>();
        }

        if (mAnimator != null)
        {
            mAnimator.Play("idle");
        }

        if (pAudio == null)
        {
            pAudio = this.gameObject.GetComponent<AudioSource>();
        }

        if (pAudio != null)
        {
            pAudio.Stop();
        }
    }

    public virtual void ShowTrigger()
    {
        // Uses the same lazy lookup as Reset but leaves the AudioSource untouched.
        if (mAnimator == null)
        {
            mAnimator = this.gameObject.GetComponent<Animator>();
        }

        if (mAnimator != null)
        {
            mAnimator.Play("play");
        }
    }
}

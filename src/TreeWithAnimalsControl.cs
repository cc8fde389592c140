/*
 * Base click behaviour for trees whose child animators play a "play" trigger, either all at once
 * or one after another. Awake collects the animators, and OnClick starts them and schedules
 * OnAnimFinish. isInAnim blocks new runs until that callback clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeWithAnimalsControl : TreeControlBase
{
    public List<Animator> anims;
    public float timeInterval;
    public bool isInAnim;
    public float defaultAnimTime = -1;

    public override void Awake()
    {
        base.Awake();
        transform.GetComponentsInChildren<Animator>(anims);
        // GetComponentsInChildren also returns animators on this object, so the base animator
        // field is removed to keep the tree itself out of the list.
        anims.Remove(animator);
    }

    public override void OnClick(GameObject obj)
    {
        base.OnClick(obj);
        if (isInAnim)
            return;
        if (anims.Count < 1)
            return;
        // An interval of exactly 0 fires every trigger now and ends the run after defaultAnimTime.
        if (timeInterval == 0)
        {
            foreach (Animator anim in anims)
            {
                anim.SetTrigger("play");
            }
            isInAnim = true;
            TimerBehaviour.AddTimer(gameObject).StartTimer(defaultAnimTime, null, OnAnimFinish);
        }
        else
        {
            // Animator i starts after timeInterval × i. With 3 animators and an interval of 4,
            // triggers fire at 0, 4 and 8 s, and the run ends at defaultAnimTime × 3.
            for (int i = 0; i < anims.Count; i++)
            {
                TimerBehaviour timer = TimerBehaviour.AddTimer(anims[i].gameObject);
                timer.StartTimer(timeInterval * i, null, () => 
                {
                    // The timer sits on the animator's own object, so GetComponent returns that
                    // animator.
                    timer.GetComponent<Animator>().SetTrigger("play");
                });
            }
            isInAnim = true;
            TimerBehaviour.AddTimer(gameObject).StartTimer(defaultAnimTime * anims.Count, null, OnAnimFinish);
        }
    }

    protected virtual void OnAnimFinish()
    {
        isInAnim = false;
    }

}

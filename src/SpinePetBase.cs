/*
 * Base for UI pets drawn with a Spine SkeletonGraphic that walk to a target by DOTween. Init must
 * be called first to cache the RectTransform and the SkeletonGraphic. Each Move overload stores
 * its target in nowTargetPos and ends in Move(string), which kills the current tween, plays a
 * looping animation, flips the sprite and starts a linear tween.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class SpinePetBase : MonoBehaviour
{

    [HideInInspector]
    public RectTransform mRt;
    [HideInInspector]
    public SkeletonGraphic mSpine;

    public float mSpeed = 1;

    public Vector2 nowTargetPos;//目标点
    protected Tweener nowTween;
    protected Spine.TrackEntry lastTrackEntry;//循环播放用

    public virtual void Init()
    {
        mRt = GetComponent<RectTransform>();
        mSpine = GetComponent<SkeletonGraphic>();
    }

    /// <summary>
    /// 停止当前移动
    /// </summary>
    public virtual void StopMove()
    {
        if (nowTween != null)
        {
            nowTween.Kill();
            nowTween = null;
        }
    }


    /// <summary>
    /// 移动与朝向 作为所有方法的底层实现
    /// </summary>
    public virtual Tweener Move(string animName = "")
    {
        StopMove();

        if (animName == string.Empty)
            PlayAnimNow("walk", true);
        else
            PlayAnimNow(animName, true);

        float gap = (mRt.anchoredPosition.x - nowTargetPos.x);

        // A positive gap (target to the left) gives a positive x scale; a gap of zero or less
        // gives a mirrored one.
        ChangeForward(gap > 0);

        // Only the x distance sets the duration, so mSpeed is in units per second along x. For
        // example, a gap of 300 at mSpeed 150 takes 2 seconds.
        float duration = Mathf.Abs(gap / mSpeed);

        nowTween = mRt.DOLocalMove(nowTargetPos, duration, false);
        nowTween.SetEase(Ease.Linear);
        return nowTween;
    }
    public Tweener Move(Vector2 target)
    {
        nowTargetPos = target;
        return Move();
    }
    public Tweener Move(Vector2 target,string animName)
    {
        nowTargetPos = target;
        return Move(animName);
    }

    /// <summary>
    /// 获取当前预计所需时间
    /// </summary>
    public float GetMoveNeedTime(Vector2 target)
    {
        float gap = (mRt.anchoredPosition.x - target.x);

        return Mathf.Abs(gap / mSpeed);
    }

    #region  Spine动画播放

    /// <summary>
    /// 循环播放动画
    /// </summary>
    /// <param name="name">动画名</param>
    public void PlayAnimNow(string name, bool isloop = true)
    {
        // The animation is set on track 0 only when the name or the loop flag differs from the
        // last one set, so calling Move again does not restart a loop already playing.
        if (lastTrackEntry == null || lastTrackEntry.Animation == null || lastTrackEntry.Animation.Name != name
            || lastTrackEntry.Loop != isloop)
            lastTrackEntry = mSpine.AnimationState.SetAnimation(0, name, isloop);
    }
    // 朝向（true：朝右  false朝左）
    public void ChangeForward(bool forward)
    {
        if (forward)
        {
            mRt.localScale = new Vector3(Mathf.Abs(mRt.localScale.x), mRt.localScale.y, mRt.localScale.z);
        }
        else
        {
            mRt.localScale = new Vector3(-1 * Mathf.Abs(mRt.localScale.x), mRt.localScale.y, mRt.localScale.z);
        }
    }
    #endregion
}

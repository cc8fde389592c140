/*
 * Moves a pet on screen the same way as the people controller: Move kills the last tween, plays an
 * animation, faces the target by flipping x scale and tweens there linearly in horizontal distance
 * over mSpeed. Its chat bubble shows a sprite icon, not text, and it has no emoji or timer. Init
 * looks up the bubble and its "Image" icon only when a "Chat" child exists. ShowChat() and
 * HideChat() do nothing when there is no bubble.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HVGamePetCtrl : HvStorey {

    public enum PeopleState {
        None,
        Idle, //静止状态,可以进入自动Loop行走
        InLoopWalk, //已在loop走动状态
        InTask //接受任务  专心干好一件事
    }
    public PeopleState mState;

    public void Init()
    {
        mRt                         = GetComponent<RectTransform>();
        mSpine                      = GetComponent<SkeletonGraphic>();
        Transform tran              = transform.Find("Chat");
        if (tran!=null)
        {
            if (mChatImag == null)
            {
                mChatImag           = transform.Find("Chat").GetComponent<Image>();
            }

            if (mChatIcon == null)
            {
                Transform imgChatTran     = mChatImag.transform.Find("Image");
                if (imgChatTran != null)
                {
                    mChatIcon       = imgChatTran.GetComponent<Image>();
                }
            }
        }

        HideChat();
    }

    private void StopMove()
    {  
        
    }

    /// <summary>
    /// An empty animName plays "walk". Example: at x 0 toward x 120 with mSpeed 40, dis is -120, so
    /// the pet faces backward (negative scale) and the move takes 3 seconds.
    /// </summary>
    public virtual Tweener Move(string animName = "")
    {
        if (nowTween!=null)
        {
            nowTween.Kill();
            nowTween = null;
        }

        if (animName == string.Empty)
        {
            PlayAnimNow("walk");
        }
        else
        {
            PlayAnimNow(animName);
        }

        float dis = mRt.anchoredPosition.x - nowTargetPos.x;
        ChangeForward(dis > 0);

        float time = Mathf.Abs(dis / mSpeed);
        
        nowTween =  mRt.DOLocalMove(nowTargetPos, time);
        nowTween.SetEase(Ease.Linear);
    
        return nowTween;
    }

    /// <summary>
    /// Passing an empty string makes Move play the default walk animation.
    /// </summary>
    public Tweener Move(Vector2 target)
    {
        nowTargetPos = target;
        return Move(string.Empty);
    }

    public Tweener Move(Vector2 target,string animName)
    {
        nowTargetPos = target;
        return Move(animName);
    }

    /// <summary>
    /// Uses the same formula as Move, so a caller can plan around a move's length first.
    /// </summary>
    public float GetMoveNeedTime(Vector2 target)
    {
        float dis = mRt.anchoredPosition.x - target.x;

        float time = Mathf.Abs(dis / mSpeed);

        return time;
    }


    public Vector2 nowTargetPos;

    [HideInInspector]
    public RectTransform        mRt; //对象移动的RectTransform
    [HideInInspector]
    public SkeletonGraphic      mSpine; //人口的spine
    private Tweener             nowTween; //目前进行的动画
    private TrackEntry          lastTrackEntry; //记录上一个动画的
    public float                mSpeed               = 1f;


    /// <summary>
    /// Changes track 0 only when the name or loop flag differs, so an animation already playing is
    /// not restarted.
    /// </summary>
    public void PlayAnimNow(string name, bool isloop = true)
    {
        if (lastTrackEntry == null || 
            lastTrackEntry.Animation == null ||
            lastTrackEntry.Animation.Name != name ||
            lastTrackEntry.Loop != isloop
            )
        {
            lastTrackEntry              =  mSpine.AnimationState.SetAnimation(0, name, isloop);    
        }
    }



    public Image            mChatImag;
    public Image            mChatIcon;




    /// <summary>
    /// Sets the sprite before showing, so the bubble never opens with the old icon; it needs both
    /// the bubble and the icon to be set.
    /// </summary>
    public void ShowChat(Sprite image)
    {
        mChatIcon.sprite                   = image;
        mChatImag.gameObject.SetActive(true);
    }

    public void ShowChat()
    {
        if (mChatImag!=null)
        {
            mChatImag.gameObject.SetActive(true);
        }
    }
    public void HideChat()
    {
        if (mChatImag!=null)
        {
            mChatImag.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// True keeps the body's x scale positive and false makes it negative, keeping its size.
    /// </summary>
    public void ChangeForward(bool forward)
    {
        if (forward)
        {
            mRt.localScale    = new Vector3(Mathf.Abs(mRt.localScale.x),mRt.localScale.y, mRt.localScale.z);
        }
        else
        {
            mRt.localScale    = new Vector3(-1 * Mathf.Abs(mRt.localScale.x),mRt.localScale.y, mRt.localScale.z);
        }

        if (mChatImag!=null)
        {
            // The icon gets the same x sign as the body, so its own flip cancels the mirroring it
            // takes from the body.
            Vector3 scale     = mChatIcon.transform.localScale;
            if (forward)
            {
                mChatIcon.transform.localScale  = new Vector3(Mathf.Abs(scale.x),scale.y, scale.z);
            }
            else
            {
                mChatIcon.transform.localScale  = new Vector3(-1 * Mathf.Abs(scale.x),scale.y, scale.z);
            }    
        }



    }

}

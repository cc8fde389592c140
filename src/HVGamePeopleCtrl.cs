/*
 * Drives one on-screen character: a Spine skeleton moved horizontally by DOTween, with a text chat
 * bubble and two pop-up emoji icons. Init must run first, because it fills mRt and mSpine, finds
 * the chat parts under the object and then hides chat and emoji. Move kills the running tween,
 * plays a walk or given animation, faces the target and tweens there at mSpeed. ShowChat and
 * ShowEmoji share one timer, so either one stops a pending auto-hide.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TwoPosInfo
{
    public Vector2 mDoorPos1;
    public Vector2 mDoorPos2;
}

public class HVGamePeopleCtrl : HvStorey {

    public enum PeopleState {
        None,
        Idle, //静止状态,可以进入自动Loop行走
        InLoopWalk, //已在loop走动状态
        InTask //接受任务  专心干好一件事
    }
    public PeopleState mState;

    public void Init()
    {
        mRt                     = GetComponent<RectTransform>();
        mSpine                  = GetComponent<SkeletonGraphic>();
        if (mChatImag == null)
        {
            mChatImag           = transform.Find("Chat").GetComponent<Image>();
        }
        if (mChatText == null)
        {
            Transform chatTextTran     = mChatImag.transform.Find("Text");
            if (chatTextTran != null)
            {
                mChatText       = chatTextTran.GetComponent<Text>();
            }
        }
        HideChat();
        HideEmoji();
    }

    /// <summary>
    /// Killing the old tween first keeps two tweens from driving mRt at once; an empty animName
    /// plays "walk".
    /// </summary>
    public virtual Tweener Move(string animName = "")
    {
        StopMove();
        if (animName == string.Empty)
        {
            PlayAnimNow("walk");
        }
        else
        {
            PlayAnimNow(animName);
        }

        // Only x counts for facing and duration, so a y difference moves in the same time as a
        // flat move. Example: at x 300 toward x 100 with mSpeed 50, dis is 200, so the character
        // faces forward (positive scale) and the move takes 4 seconds.
        float dis = mRt.anchoredPosition.x - nowTargetPos.x;
        ChangeForward(dis > 0);

        float time = Mathf.Abs(dis / mSpeed);
        
        nowTween =  mRt.DOLocalMove(nowTargetPos, time);
        nowTween.SetEase(Ease.Linear);
    
        return nowTween;
    }

    public Tweener Move(Vector2 target, string animName = "")
    {
        nowTargetPos = target;
        return Move(animName);
    }

    public void StopMove()
    {  
        if (nowTween!=null)
        {
            nowTween.Kill();
            nowTween = null;
        }
    }

    /// <summary>
    /// Uses the same formula as Move, so a caller can know a move's duration before starting it.
    /// </summary>
    public float GetMoveNeedTime(Vector2 target)
    {
        float dis = mRt.anchoredPosition.x - target.x;

        float time = Mathf.Abs(dis / mSpeed);

        return time;
    }


    /// <summary>
    /// Read by Move(string); the overload with a target sets it first.
    /// </summary>
    public Vector2 nowTargetPos;

    [HideInInspector]
    public RectTransform        mRt; //对象移动的RectTransform
    [HideInInspector]
    public SkeletonGraphic      mSpine; //人口的spine
    private Tweener             nowTween; //目前进行的动画
    private TrackEntry          lastTrackEntry; //记录上一个动画的
    public float                mSpeed               = 1f;


    /// <summary>
    /// Uses track 0 only. It skips the call when the same name with the same loop flag is already
    /// set, so repeated Move calls don't restart the walk cycle.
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
    public Text             mChatText;

    public Image            mEmojiSurprise;
    public Image            mEmojiWhy;
    private Tweener         emojiTween;

    /// <summary>
    /// Shared by ShowChat and ShowEmoji and kept only while an auto-hide is pending.
    /// </summary>
    private TimerBehaviour mTimer;

    public void ShowChat(string text,bool autoDis = false)
    {
        if (mTimer!=null)
        {
            // An earlier auto-hide must not hide this chat.
            mTimer.StopTimer(true);
        }
        mChatText.text              = text;
        mChatImag.gameObject.SetActive(true);
        if (autoDis)
        {
            // The timer is kept so a later chat or ShowEmoji can stop it; a chat shown with
            // autoDis hides itself after 2 seconds.
            mTimer                      = TimerBehaviour.AddTimer(gameObject);
            mTimer.StartTimer(2f, null, () =>
            {
                HideChat();
            });
        }
    }

    public void ShowChat()
    {
        mChatImag.gameObject.SetActive(true);
    }

    /// <summary>
    /// Index 0 picks the surprise icon; any other value picks the why icon.
    /// </summary>
    public void ShowEmoji(int emojiIndex)
    {
        if (mTimer!=null)
        {
            mTimer.StopTimer(true);
        }
        // An icon shown before goes off, with its tween, so only the new one shows.
        HideEmoji();

        Image showEmoji;
        if (emojiIndex == 0)    showEmoji = mEmojiSurprise;
        else                    showEmoji = mEmojiWhy;

        showEmoji.gameObject.SetActive(true);

        // The target keeps the sign of the current x scale with size 1, so a mirrored icon stays
        // mirrored. An x of 0 becomes 0.0001 so the sign division has no zero; -0.5 gives (-1, 1,
        // 1).
        Vector3 scale       = showEmoji.transform.localScale;
        if (scale.x == 0)
            scale.x         = 0.0001f;



        Vector3 toScale     = new Vector3(Mathf.Abs(scale.x)/scale.x * 1, 1, 1);

        // The icon pops from nothing to full size over 1 second with a bounce; the tween is kept
        // so HideEmoji can kill it.
        showEmoji.transform.localScale  = Vector3.zero;
        emojiTween              = showEmoji.transform.DOScale(toScale, 1f).SetEase(Ease.OutBounce);
    }

    public void HideEmoji()
    {
        emojiTween.Kill();
        mEmojiSurprise.gameObject.SetActive(false);
        mEmojiWhy.gameObject.SetActive(false);
    }

    public void HideChat()
    {
        mChatImag.gameObject.SetActive(false);
    }

    /// <summary>
    /// True gives the body a positive x scale. Init finds the text under this object, so flipping
    /// the body mirrors the text too, and the text's own x sign is flipped to match so it reads
    /// normally. The why icon is set to plus or minus one so it faces the same way.
    /// </summary>
    public void ChangeForward(bool forward)
    {
        Vector3 scale         = mChatText.transform.localScale;

        if (forward)
        {
            mRt.localScale    = new Vector3(Mathf.Abs(mRt.localScale.x),mRt.localScale.y, mRt.localScale.z);
            mChatText.transform.localScale  = new Vector3(Mathf.Abs(scale.x),scale.y, scale.z);
            mEmojiWhy.transform.localScale  = Vector3.one;
        }
        else
        {
            mRt.localScale    = new Vector3(-1 * Mathf.Abs(mRt.localScale.x),mRt.localScale.y, mRt.localScale.z);
            mChatText.transform.localScale  = new Vector3(-1 * Mathf.Abs(scale.x) ,scale.y, scale.z);
            mEmojiWhy.transform.localScale  = new Vector3(-1, 1, 1);
        }
    }

}

/*
 * Shows the robot in broken or repaired form depending on whether its little game has been won. It
 * starts broken and switches to the repaired look when a won result for game 10 arrives. It also
 * switches when task 8 is already recorded as finished at start or after data recovery. Once
 * finished, the robot dances when clicked in the idleB state.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 机器人游戏完成控制
/// </summary>
public class RobotCtrl : MonoBehaviour
{
    bool isFinish;
    Animator mAnimator;
    GameObject BrokenHead;
    GameObject heart;
    GameObject BrokenHeart;
    int taskId = 8;
    int littleGameId = 10;
    void Start()
    {
        // Subscribed here and removed in OnDestroy with the same handlers.
        EventDispatcher.Add<LittleGameGradeInfo>(Events.GameEvent.PushLittleGameResult, TaskFinish);
        EventDispatcher.Add(Events.GameEvent.RecoverMissionByData, Recover);

        mAnimator = transform.GetComponent<Animator>();
        transform.Find("Btn").GetComponent<Button>().onClick.AddListener(OnClick);
        
        BrokenHead = transform.Find("Body/Body/brokenhead").gameObject;
        BrokenHead.SetActive(true);
        heart = transform.Find("Body/Body/heart/heartimg").gameObject;
        heart.SetActive(false);
        BrokenHeart = transform.Find("Body/Body/heart/brokenheart").gameObject;
        BrokenHeart.SetActive(true);
        if (MSingleton<TaskDataManaer>.Ins.taskFinishedList.Contains(taskId))
        {
            GameFinished();
        }
    }
    
    private void OnDestroy()
    {
        EventDispatcher.Remove<LittleGameGradeInfo>(Events.GameEvent.PushLittleGameResult, TaskFinish);
        EventDispatcher.Remove(Events.GameEvent.RecoverMissionByData, Recover);
    }

    void Recover()
    {
        if (MSingleton<TaskDataManaer>.Ins.taskFinishedList.Contains(taskId))
        {
            GameFinished();
        }
    }
    void OnClick()
    {
        // Clicks are ignored unless the animator is in idleB, the state the finished robot idles
        // in.
        if (mAnimator.GetCurrentAnimatorStateInfo(0).IsName("idleB"))
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.robotDance);
            mAnimator.SetTrigger("click");
        }
    }

    void TaskFinish(LittleGameGradeInfo info)
    {
        // Results of other games and lost rounds are ignored.
        if (littleGameId == info.id && info.isWin)
        {
            isFinish = true;
            heart.SetActive(true);
            BrokenHead.gameObject.SetActive(false);
            BrokenHeart.gameObject.SetActive(false);

            StartCoroutine("StartFinishAnim");
        }
    }

    /// <summary>
    /// Restores the finished look at once, skipping the voice and timed dance of StartFinishAnim.
    /// </summary>
    void GameFinished()
    {
        isFinish = true;
        heart.SetActive(true);
        BrokenHead.gameObject.SetActive(false);
        BrokenHeart.gameObject.SetActive(false);
        mAnimator.SetBool("finished", true);
        mAnimator.Play("idleB");
    }

    System.Collections.IEnumerator StartFinishAnim()
    {
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.robotVoice);
        mAnimator.SetBool("finished", true);
        // The dance trigger and its sound follow 2.52 s after the voice.
        yield return new WaitForSeconds(2.52f);
        mAnimator.SetTrigger("click");
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.robotDance);
    }

    void OnEnable()
    {
        // On the first enable isFinish is still false, so mAnimator, assigned in Start, is not
        // touched before it is set.
        if (isFinish)
        {
            mAnimator.SetBool("finished", true);
            mAnimator.Play("idleB");
        }
    }

}

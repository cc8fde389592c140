/*
 * Runs a memory game in which clicked birds must reproduce finalMovementStr note by note. Each
 * note a bird reports is appended to nowMovementStr and compared with the target's prefix. A
 * mismatch clears the sequence and hides every bird. A full match marks the game finished and
 * staggers the birds' win animations. Story progress moves between steps 1111, 1112 and 1113
 * through StoryManager.UpdateTask. If the task is already in the finished list, Start goes
 * straight to the finished state without wiring any clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;

public class ThreeBirdMusicGameControl : MonoBehaviour
{
    public MusicBirdControl[] mBirds;
    public AIStoryControl mCharacter;
    SkeletonGraphic mChild;
    public string finalMovementStr = "23123123121";
    public string nowMovementStr = string.Empty;
    public bool finished = false;
    bool added = false;

    public Animator mMusicAnimator;

    void Start()
    {
        mCharacter = GetComponent<AIStoryControl>();
        if(MSingleton<TaskDataManaer>.Ins.taskFinishedList.Contains(mCharacter.taskId))
        {
            GameFinished();
            return;
        }

        mChild = mCharacter.GetComponentInChildren<SkeletonGraphic>();
        UIEventListener.Get(mCharacter.gameObject).onClick += OnCharacterClick;

        for (int i = 0; i < mBirds.Length; i++)
        {
            mBirds[i].Init(this);
        }

        mMusicAnimator = transform.Find("Music").GetComponent<Animator>();
    }

    bool inGame = false;

    void OnCharacterClick(GameObject go)
    {
        if (!inGame && !finished)
        {
            StartCoroutine(PlayNoteMusic());
        }
    }

    IEnumerator PlayNoteMusic()
    {
        mMusicAnimator.Play("Music_idle");
        mChild.raycastTarget = false;
        // Character clicks are blocked for the 11.6 s the melody animation plays.
        yield return new WaitForSeconds(11.6f);
        mChild.raycastTarget = true;
    }

    public void AddNote(char note)
    {
        if (!inGame)
        {
            mCharacter.curStep = 1112;
            MSingleton<StoryManager>.Ins.UpdateTask(mCharacter.taskId, mCharacter.curStep);
        }
        nowMovementStr += note;
        inGame = true;
        // A single note is never judged here. A wrong first note such as '1' fails on the next
        // call, since "12" is not a prefix of "23123123121".
        if (nowMovementStr.Length == 1)
        {
            return;
        }
        int nowLength = nowMovementStr.Length;
        int finalLength = finalMovementStr.Length;
        if (!finalMovementStr.StartsWith(nowMovementStr))
        {
            GameFailure();
            return;
        }
        // A prefix whose length equals the target's length can only be the whole target, so this
        // is the win.
        if (nowLength == finalLength)
        {
            OnGameWin();
        }
    }

    public bool CheckNextNoteRight(char note)
    {
        // Looks one note ahead without changing state: with "231" recorded, note '2' gives "2312",
        // a prefix, so the result is true.
        return finalMovementStr.StartsWith(nowMovementStr + note);
    }

    public void GameFailure()
    {
        nowMovementStr = string.Empty;
        for (int i = 0; i < mBirds.Length; i++)
        {
            mBirds[i].Hide();
        }
        inGame = false;
        mCharacter.curStep = 1111;
        MSingleton<StoryManager>.Ins.UpdateTask(mCharacter.taskId, mCharacter.curStep);
    }
    void OnGameWin()
    {
        GameFinished();
    }

    void GameFinished()
    {
        Debug.Log("三只鸟游戏完成");
        inGame = false;
        finished = true;
        for (int i = 0; i < mBirds.Length; i++)
        {
            mBirds[i].SetWinState(i);
        }
        mCharacter.curStep = 1113;
        // Skipped on the Start path, where the task is already recorded as finished.
        if (!MSingleton<TaskDataManaer>.Ins.taskFinishedList.Contains(mCharacter.taskId))
        {
            MSingleton<StoryManager>.Ins.UpdateTask(mCharacter.taskId, mCharacter.curStep);
        }
    }

    void OnEnable()
    {
        // Replays the staggered win state each time the object is re-enabled after the game has
        // finished.
        if(finished)
        {
            for (int i = 0; i < mBirds.Length; i++)
            {
                mBirds[i].SetWinState(i);
            }
        }
    }



}

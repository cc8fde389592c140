/*
 * Drives school task 16: a hide-and-seek game in which trigger zones decide which hidden kid can
 * be found, plus a step that counts talks with four characters. FindGameStart gates the game calls
 * on task 16 being active, unfinished and at step 509. canFindState holds the active zone,
 * AddFindKid records each kid once in kidDic, and the FindingKid coroutine plays the dialogue and
 * walks the kid to its node. RecordData fills the talk set when a save is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SchoolGameControl : MonoBehaviour
{
    /// <summary>
    /// state_default means no zone is active; states a, b and c go with triggers A, B and C and
    /// with kids 99, 100 and 103.
    /// </summary>
    public const int state_default = -1;
    public const int state_a = 1;
    public const int state_b = 2;
    public const int state_c = 3;

    /// <summary>
    /// Kids already found, with the state used as both key and value; its size picks the last find.
    /// </summary>
    Dictionary<int, int> kidDic;
    /// <summary>
    /// Ids already talked to; only the keys are read.
    /// </summary>
    Dictionary<int, int> kidTalkDic;

    public int canFindState = state_default;

    private void Awake()
    {
        kidDic = new Dictionary<int, int>();
        kidTalkDic = new Dictionary<int, int>();
    }

    #region 找小孩游戏
    public bool FindGameStart()
    {
        if (!MSingleton<StoryManager>.Ins.taskDic.ContainsKey(16))
        {
            return false;
        }
        if (MSingleton<StoryManager>.Ins.finishTaskDic.ContainsKey(16))
        {
            return false;
        }
        int step = MSingleton<StoryManager>.Ins.GetCurTaskStep(16);
        if (step == 509)
        {
            return true;
        }
        return false;
    }

    //触发后可以发现小孩
    public void SetKidCanFind(string name)
    {
        if (!FindGameStart())
        {
            return;
        }
        if (name.Equals("SchoolTiggerA"))
        {
            canFindState = state_a;
        }
        else if (name.Equals("SchoolTiggerB"))
        {
            canFindState = state_b;
            // In zone B the kid is found as soon as the zone is entered if
            // School/SchoolTopDoor/Child under bTop is inactive.
            if (!MSingleton<ScenesManager>.Ins.bTop.transform.Find("School/SchoolTopDoor/Child").gameObject.activeSelf)
            {
                AddFindKid(state_b);
            }

        }
        else if (name.Equals("SchoolTiggerC"))
        {
            canFindState = state_c;
        }
    }
    //触发后不可以发现小孩
    public void ResetKidCanFind()
    {
        if (!FindGameStart())
        {
            return;
        }
        canFindState = state_default;
    }

    //是否可以发现小孩
    public bool CanFindKid(int state)
    {
        if (canFindState == state)
        {
            return true;
        }
        return false;
    }

    //发现小孩
    public void AddFindKid(int state)
    {
        if (!FindGameStart())
        {
            return;
        }
        // A kid can be found only while its own zone is active, and only once; later calls for a
        // found state return early.
        if (!CanFindKid(state))
        {
            return;
        }
        if (kidDic.ContainsKey(state))
        {
            return;
        }
        kidDic.Add(state, state);
        //发现小孩对白
        StartCoroutine(FindingKid(state));
    }

    private IEnumerator FindingKid(int state)
    {
        bool lastKid = kidDic.Count == 3;
        // Timeline of one find: at 0.5 s seeker 40 stops and he and the found kid show Phiz chat
        // 5; 2 s later the seeker says text 224; 2 s later he resumes default speed; 1 s later the
        // kid speaks and walks to its KidSchoolGame node.
        yield return new WaitForSeconds(0.5f);
        MSingleton<ScenesManager>.Ins.aiDic[40].GetComponent<AIPathControl>().Stop();
        MSingleton<AIChatManager>.Ins.ShowChat(MSingleton<ScenesManager>.Ins.aiDic[40], AIChatType.Phiz, 5);
        if (state == state_a)
        {
            MSingleton<AIChatManager>.Ins.ShowChat(MSingleton<ScenesManager>.Ins.aiDic[99], AIChatType.Phiz, 5);
        }
        else if (state == state_b)
        {
            MSingleton<AIChatManager>.Ins.ShowChat(MSingleton<ScenesManager>.Ins.aiDic[100], AIChatType.Phiz, 5);
        }
        else if (state == state_c)
        {
            MSingleton<AIChatManager>.Ins.ShowChat(MSingleton<ScenesManager>.Ins.aiDic[103], AIChatType.Phiz, 5);
        }
        yield return new WaitForSeconds(2);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[40]);
        MSingleton<AIChatManager>.Ins.ShowChat(MSingleton<ScenesManager>.Ins.aiDic[40], AIChatType.Text, 224);
        yield return new WaitForSeconds(2);
        MSingleton<ScenesManager>.Ins.aiDic[40].GetComponent<AIPathControl>().SetDefaultSpeed();
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[40]);
        yield return new WaitForSeconds(1);

        //停止说话 往家移动
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[40]);
        if (state == state_a)
        {
            MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[99]);
            MSingleton<AIChatManager>.Ins.ShowChat(MSingleton<ScenesManager>.Ins.aiDic[99], AIChatType.Text, 174);
            MSingleton<ScenesManager>.Ins.aiDic[99].GetComponent<AIStoryControl>().ScenceMoveNode("KidSchoolGameA");
        }
        else if (state == state_b)
        {
            MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[100]);
            MSingleton<AIChatManager>.Ins.ShowChat(MSingleton<ScenesManager>.Ins.aiDic[100], AIChatType.Text, 175);
            MSingleton<ScenesManager>.Ins.aiDic[100].GetComponent<AIStoryControl>().ScenceMoveNode("KidSchoolGameB");
        }
        else if (state == state_c)
        {
            MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[103]);
            MSingleton<AIChatManager>.Ins.ShowChat(MSingleton<ScenesManager>.Ins.aiDic[103], AIChatType.Text, 176);
            MSingleton<ScenesManager>.Ins.aiDic[103].GetComponent<AIStoryControl>().ScenceMoveNode("KidSchoolGameC");
        }

        // Only the coroutine of the third kid found sends the seeker to KidSchoolGameD and moves
        // task 16 to 510 (the count is taken before the delays, which overlap between finds).
        if (lastKid)
        {
            MSingleton<ScenesManager>.Ins.aiDic[40].GetComponent<AIStoryControl>().ScenceMoveNode("KidSchoolGameD");
            MSingleton<StoryManager>.Ins.UpdateTask(16, 510);
        }
    }
    #endregion

    #region 与小孩对话
    /// <summary>
    /// Each id counts once, and the fourth distinct id moves task 16 to step 500; a repeated id
    /// returns before the count is checked.
    /// </summary>
    public void AddKidTalkDic(int aiID)
    {
        if (kidTalkDic.ContainsKey(aiID))
            return;
        kidTalkDic.Add(aiID, 0);
        //与学校的小孩对话
        if (kidTalkDic.Count == 4)
        {
            MSingleton<StoryManager>.Ins.UpdateTask(16, 500);
        }
    }
    #endregion
    /// <summary>
    /// 存档读取 学校找小孩游戏和对话
    /// </summary>
    public void RecordData()
    {
        if (kidTalkDic.Count == 4)
        {
            return;
        }
        kidTalkDic[40] = 0;
        kidTalkDic[99] = 0;
        kidTalkDic[100] = 0;
        kidTalkDic[103] = 0;

        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[40]);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[99]);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[100]);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[103]);
    }

    public int GetKidTalkDicCount()
    {
        return kidTalkDic.Count;
    }

    private void OnDestroy()
    {
        kidDic.Clear();
    }
}

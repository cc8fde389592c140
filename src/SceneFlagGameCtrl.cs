/*
 * Runs a flag-sorting puzzle of three groups with three flags each. Clicking a flag swaps it with
 * its left neighbour, and the puzzle is solved when every group reads blue, yellow, red from left
 * to right. Start shuffles each group into random slots until the groups no longer all match.
 * flagsDic keeps each group's flags indexed by slot, alongside each flag's nowIndex. After each
 * swap CheckWin moves the character's story step between 201, 202 and 203; once the puzzle is
 * solved, a click on the character reports the task. If the matching task is already finished,
 * Start only marks the game done.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SceneFlagGameCtrl : MonoBehaviour
{
    public enum FlagColor
    {
        red,
        yellow,
        blue
    }

    /// <summary>
    /// Per group, the flags indexed by slot from the left. Start and every swap's completion keep
    /// it in step with each flag's nowIndex.
    /// </summary>
    public Dictionary<int, SceneFlagGameItem[]> flagsDic;
    /// <summary>
    /// Slot positions shared by all three groups.
    /// </summary>
    Vector2[] mPosArry;
    public FlagColor[] colorsArry;
    public AIStoryControl mCharacter;
    private bool finished=false;
    /// <summary>
    /// Set once the task has been reported, so later character clicks do nothing.
    /// </summary>
    private bool added=false;
    TaskData.Param mdata;

    public bool canClick = true;

    public float moveTime = 0.7F;
	
    private void Start ()
    {

        // Finds the task parameters whose mainAIID matches the character; the id of that entry is
        // then looked up in the finished-task list.
        mdata = MSingleton<MissionManager>.Ins.mTaskData.param.Find((TaskData.Param obj) => { return obj.mainAIID == mCharacter.id; });

        if (MSingleton<TaskDataManaer>.Ins.taskFinishedList.Contains(mdata.id))
        {
            GameFinished();
            return;
        }

        flagsDic = new Dictionary<int, SceneFlagGameItem[]>();
        mPosArry = new Vector2[3];
        colorsArry= new FlagColor[] { FlagColor.blue, FlagColor.yellow, FlagColor.red };
        // Group i is child i of this object, and each group's three children are its flags.
        for (int i=0;i<3;i++)
        {
            Transform trans = transform.GetChild(i);
            if(i == 0)
            {
                for(int j=0; j<3; j++)
                {
                    // Only group 0 supplies slot positions; the other groups reuse them as
                    // anchored positions within their own parent.
                    mPosArry[j] = trans.GetChild(j).GetComponent<RectTransform>().anchoredPosition;
                }
            }
            //对3个牌子进行初始化
            SceneFlagGameItem[] flags = new SceneFlagGameItem[3];
            // Drawing without replacement from 0, 1, 2 gives each flag a distinct slot, so flags
            // is filled with no gaps.
            List<int> indexList = new List<int>() { 0, 1, 2 };
            for (int j=0;j<3;j++)
            {
                SceneFlagGameItem item = trans.GetChild(j).GetComponent<SceneFlagGameItem>();
                item.group = i;
                int randomIndex = Random.Range(0, indexList.Count);
                item.nowIndex = indexList[randomIndex];
                indexList.RemoveAt(randomIndex);
                item.rectTrans.anchoredPosition = mPosArry[item.nowIndex];
                flags[item.nowIndex] = item;
                UIEventListener.Get(item.gameObject).onClick+=OnFlagClick;
            }

            flagsDic.Add(i,flags);
        }

        //检测胜利顺序，保证所有牌子初始为乱序
        while (CheckInOrder())
        {
            for (int i = 0; i < 3; i++)
            {
                SceneFlagGameItem[] flags = flagsDic[i];
                List<int> indexList = new List<int>() { 0, 1, 2 };
                for (int j = 0; j < 3; j++)
                {
                    // Taken from the group's children, since flags is refilled by slot meanwhile.
                    SceneFlagGameItem item =transform.GetChild(i).GetChild(j).GetComponent<SceneFlagGameItem>();
                    int randomIndex = Random.Range(0, indexList.Count);
                    item.nowIndex = indexList[randomIndex];
                    indexList.RemoveAt(randomIndex);
                    item.rectTrans.anchoredPosition = mPosArry[item.nowIndex];
                    flags[item.nowIndex] = item;
                }
            }
        }

        UIEventListener.Get(mCharacter.gameObject).onClick += OnCharacterClick;

        // Step 201 is the unsorted state; CheckWin returns to it whenever the groups stop
        // agreeing.
        mCharacter.curStep = 201;
        MSingleton<StoryManager>.Ins.UpdateTask(mCharacter.taskId, mCharacter.curStep);
    }

    void OnCharacterClick(GameObject character)
    {
        // Reports the task only after a win and only once, and removes this handler from the
        // character.
        if (finished && !added)
        {
            added = true;
            MSingleton<StoryManager>.Ins.TaskFinish(5, 0, mCharacter.gameObject);
            UIEventListener.Get(mCharacter.gameObject).onClick-=OnCharacterClick;
        }
    }

    void OnFlagClick(GameObject go)
    {
        if (!canClick)
            return;
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.flagExchange);
        SceneFlagGameItem item=go.GetComponent<SceneFlagGameItem>();
        // A flag swaps with its left neighbour: slot 2 trades with 1, and slot 1 with 0. Slot 0
        // clamps to 0 and the click is ignored, though the sound has already played.
        int changeIndex = item.nowIndex - 1;
        changeIndex = Mathf.Clamp(changeIndex, 0, 2);
        if (changeIndex == item.nowIndex)
            return;
        Vector2 start = mPosArry[item.nowIndex];
        Vector2 end = mPosArry[changeIndex];

        SceneFlagGameItem[] groupFlags = flagsDic[item.group];
        SceneFlagGameItem changeFlag=groupFlags[changeIndex];

        // Clicks stay off until the clicked flag's tween completes; only that tween's completion
        // updates the slot data.
        canClick = false;
        //两个牌子对换

        changeFlag.rectTrans.DOAnchorPos(start, moveTime);

        var tween=item.rectTrans.DOAnchorPos(end, moveTime);
        tween.onComplete = () =>
        {
            // Slot data changes after the animation, so during the tween flagsDic still holds the
            // old order. These assignments read item.nowIndex before it is overwritten, so their
            // order matters.
            groupFlags[item.nowIndex] = changeFlag;
            changeFlag.nowIndex = item.nowIndex;

            groupFlags[changeIndex] = item;
            item.nowIndex = changeIndex;

            canClick = true;

            //两个牌子对换之后检测胜利结果
            CheckWin();
        };
    }

    //检测从左往右的顺序是否是胜利要求的顺序
    bool CheckInOrder()
    {
        bool inOrder = true;
        for (int i = 0; i < 3; i++)
        {
            // Compares colours slot by slot across the three groups; any difference at any slot
            // means not in order.
            if (flagsDic[0][i].color != flagsDic[1][i].color
                || flagsDic[1][i].color != flagsDic[2][i].color)
            {
                inOrder = false;
                break;
            }
        }
        return inOrder;
    }

    /// <summary>
    /// 胜利条件检测：1 间隔每行的牌除了顺序正确 还要保证顺序是指定顺序   2 顺序正确但顺序不是指定顺序  3胜利
    /// </summary>
    public bool CheckWin()
    {
        bool ifInOrder=CheckInOrder();
        if (!ifInOrder)
        {
            // UpdateTask is called only when the step actually changes back to 201.
            if (mCharacter.curStep != 201)
            {
                mCharacter.curStep = 201;
                MSingleton<StoryManager>.Ins.UpdateTask(mCharacter.taskId, mCharacter.curStep);
            }
            return false;
        }

        bool finalOrder = true;
        for (int i = 0; i < 3; i++)
        {
            SceneFlagGameItem[] flags = flagsDic[i];
            for (int j = 0; j < 3; j++)
            {
                if (flags[j].color != colorsArry[j])
                {
                    finalOrder = false;
                    break;
                }
            }
            if (!finalOrder)
                break;
        }
        // The groups agree but not in blue, yellow, red order, so the step becomes 202 without an
        // UpdateTask call.
        if (ifInOrder && !finalOrder)
        {
            mCharacter.curStep = 202;
            return false;
        }

        mCharacter.curStep = 203;
        MSingleton<StoryManager>.Ins.UpdateTask(mCharacter.taskId, mCharacter.curStep);

        // Clicks are turned off for good, and finished lets the next character click report the
        // task.
        canClick = false;
        finished = true;
        Debug.Log("游戏胜利");
        return true;
    }

    /// <summary>
    /// Used when the task was finished earlier. It marks the game done and reported and sets step
    /// 203; Start then returns with no flag or click setup.
    /// </summary>
    private void GameFinished()
    {
        finished = true;
        added = true;
        mCharacter.curStep = 203;
    }
}

/*
 * Gathers pairs or a trio of AI characters at story path points. Each arrival stops the AI and
 * sets its story direction, and once the last member of a group arrives, each member gets a delay
 * after which Update restores its default speed. UpdateCount counts arrivals per group and queues
 * the delays, and Update counts them down every frame and releases each one when it runs out. A
 * group's counter is removed when the group completes, so a later arrival starts a new count.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetTogetherControl:MonoBehaviour
{
    /// <summary>
    /// Arrivals per group, keyed by one member's id (12, 59 or 61); an entry exists only while its
    /// group is partly gathered.
    /// </summary>
    Dictionary<int, int> countDic;
    Dictionary<int, float> waitTimeDic;
    /// <summary>
    /// Pending releases, each counting down in seconds; an AI has at most one entry at a time.
    /// </summary>
    List<WaitTimeData> waitTimeList;

    void Awake()
    {
        countDic = new Dictionary<int, int>();
        waitTimeList = new List<WaitTimeData>();
    }

    void Update()
    {
        for (int i = 0; i < waitTimeList.Count; i++)
        {
            var cell = waitTimeList[i];
            // WaitTimeData is a class, so this changes the entry held in the list itself.
            cell.time = cell.time - Time.deltaTime;
            if (cell.time <= 0)
            {
                MoveAI(cell.aiID);
                waitTimeList.Remove(cell);
                // Removing shifts later entries down one slot, so i is stepped back to visit the
                // entry that now fills this slot.
                i--;
            }
        }
    }

    public void UpdateCount(int aiId, int index)
    {
        // && binds tighter than ||, so this matches ai 12 or ai 21 reaching point 3. The first
        // arrival creates the counter at 1; the second raises it to 2 and queues the releases, 21
        // after 10 seconds and 12 after 12.
        if (aiId == 12 && index == 3 || aiId == 21 && index == 3)
        {
            if (countDic.ContainsKey(12))
            {
                countDic[12] = countDic[12] + 1;
                if (countDic[12] == 2)
                {
                    AddWaitTime(21, 10);
                    AddWaitTime(12, 12);
                    countDic.Remove(12);
                }
            }
            else
            {
                countDic.Add(12, 1);
            }

            //设置移动速度为0，并设置朝向
            MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().Stop();
            // The two members are given opposite story directions, 1 for ai 12 and -1 for ai 21.
            if (aiId == 12)
            {
                MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetStoryDirection(1);
            }
            else
            {
                MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetStoryDirection(-1);
            }
        }
        else if (aiId == 59 && index == 4 || aiId == 60 && index == 2)
        {
            if (countDic.ContainsKey(59))
            {
                countDic[59] = countDic[59] + 1;
                if (countDic[59] == 2)
                {
                    AddWaitTime(60, 3);
                    AddWaitTime(59, 5);
                    countDic.Remove(59);
                }
            }
            else
            {
                countDic.Add(59, 1);
            }


            //设置移动速度为0，并设置朝向
            MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().Stop();
            if (aiId == 59)
            {
                MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetStoryDirection(1);
            }
            else
            {
                MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetStoryDirection(-1);
            }
        }
        else if (aiId == 59 && index == 5 || aiId == 60 && index == 5 || aiId == 61 && index == 4)
        {
            if (countDic.ContainsKey(61))
            {
                countDic[61] = countDic[61] + 1;
                if (countDic[61] == 3)
                {
                    AddWaitTime(61, 3);
                    AddWaitTime(60, 5);
                    AddWaitTime(59, 7);
                    countDic.Remove(61);
                }
            }
            else
            {
                countDic.Add(61, 1);
            }


            //设置移动速度为0，并设置朝向
            MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().Stop();
            if (aiId == 59)
            {
                MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetStoryDirection(-1);
            }
            else if (aiId == 60)
            {
                MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetStoryDirection(1);
            }
            else if (aiId == 61)
            {
                MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetStoryDirection(-1);
            }

        }
    }

    private void AddWaitTimeDic(int aiID, int time)
    {
        if (waitTimeDic.ContainsKey(aiID))
        {
            waitTimeDic[aiID] = time;
        }
        else
        {
            waitTimeDic.Add(aiID, time);
        }
    }

    /// <summary>
    /// An id that already has a pending entry is ignored, so a repeat request neither restarts nor
    /// duplicates its countdown.
    /// </summary>
    private void AddWaitTime(int aiID, int time)
    {
        for (int i = 0; i < waitTimeList.Count; i++)
        {
            if (waitTimeList[i].aiID == aiID)
                return;
        }
        var cell = new WaitTimeData();
        cell.aiID = aiID;
        cell.time = time;
        waitTimeList.Add(cell);
    }

    private void MoveAI(int aiId)
    {
        //恢复AI默认移动速度
        MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetDefaultSpeed();
    }

    public class WaitTimeData
    {
        public int aiID;
        public float time;
    }
}

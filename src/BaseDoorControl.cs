/*
 * Toggles this door's "Child" object on and off with a sound when clicked, and stages AI
 * characters entering and leaving the building through it. OnClick picks a branch from the
 * object's name and from story task state; during the cat task some clicks count a found cat
 * instead of toggling. UpdateAIDoorInfo records each arriving AI in enterAIDic and runs
 * AIEnterDoor to hide it. For certain IDs it also schedules WaitOutDoor to bring the AI back out
 * after a delay. The isEnter, isOut and noAuto flags are shared by these coroutines to space out
 * overlapping sequences, and StoryOpen and StoryClose let story code hide the door and block
 * clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseDoorControl : MonoBehaviour
{
    /// <summary>
    /// The "Child" object found in Awake; every click branch and both AI sequences work by
    /// switching its active state.
    /// </summary>
    private GameObject door;
    /// <summary>
    /// AI IDs currently inside. The float value is always added as 0 and is not read here.
    /// AIEnterDoor hides every key, and WaitOutDoor removes only its own ID.
    /// </summary>
    private Dictionary<int, float> enterAIDic;
    /// <summary>
    /// True while AIEnterDoor runs; arrivals during that time start no second entry sequence, and
    /// WaitOutDoor adds a 3s wait if it sees this set.
    /// </summary>
    private bool isEnter;
    /// <summary>
    /// True while WaitOutDoor is showing an AI; AIEnterDoor stops the arriving AI and waits 3s if
    /// it sees this set.
    /// </summary>
    private bool isOut;
    //一开始不自动走
    private bool noAuto;
    /// <summary>
    /// Cached on first use in BuyHouseManUp from a path under bCenter.
    /// </summary>
    private GameObject redUpDoor;
    /// <summary>
    /// Set only by StoryOpen; while true, OnClick returns before doing anything.
    /// </summary>
    private bool storyOpen;

    private void Awake()
    {
        enterAIDic = new Dictionary<int, float>();
        // The object must have a child named "Child", otherwise reading gameObject here throws and
        // the door is left unset.
        door = transform.Find("Child").gameObject;
        UIEventListener.Get(gameObject).onClick = (GameObject a) => { OnClick(); };
    }

    public virtual void OnClick()
    {
        if (storyOpen)
        {
            return;
        }

        // SchoolGame returns at once unless this is SchoolTopDoor, so for that door every click
        // not blocked by storyOpen is reported before it toggles.
        SchoolGame();
        if (gameObject.name.Equals("SchoolTopDoor"))
        {
            // While task 16 is started but not finished, SchoolTopDoor can only be hidden, never
            // shown again; the sound plays only if it was visible.
            if (MSingleton<StoryManager>.Ins.taskDic.ContainsKey(16) &&
                !MSingleton<StoryManager>.Ins.finishTaskDic.ContainsKey(16))
            {
                if (door.activeSelf) {
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
                }

                door.SetActive(false);
                return;
            }

            // The sound is chosen from the state before the toggle: boxOn when Child is active,
            // boxOff when it is not.
            if (door.activeInHierarchy)
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
            } else
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOff);
            }

            door.SetActive(!door.activeInHierarchy);
            return;
        }
        //任务找的猫
        if (MSingleton<StoryManager>.Ins.thiefGame.isTask)
        {
            // Once the cat count reaches 9, every door in the task toggles normally.
            if (MSingleton<StoryManager>.Ins.thiefGame.GetCatCount() == 9)
            {
                if (door.activeInHierarchy)
                {
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
                } else
                {
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOff);
                }
                door.SetActive(!door.activeInHierarchy);
                return;
            }

            // A door with exactly one FindCatControl below it: if Child is inactive the click
            // counts that cat and leaves the door alone; if active, the click only hides Child
            // with boxOn.
            FindCatControl[] cats = transform.GetComponentsInChildren<FindCatControl>();
            if (cats != null && cats.Length == 1)
            {
                if (!door.activeInHierarchy)
                {
                    MSingleton<StoryManager>.Ins.thiefGame.UpdateCatCount(cats[0].gameObject);
                } else
                {
                    door.SetActive(!door.activeInHierarchy);
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
                }

                return;
            }

            // ChaoShiCatDoor works the same way, but its cat sits under bBottom and is looked up
            // once by path and cached in chaoshiCat.
            if (transform.name.Equals("ChaoShiCatDoor"))
            {
                if (!door.activeInHierarchy)
                {
                    if (chaoshiCat == null)
                    {
                        chaoshiCat = MSingleton<ScenesManager>.Ins.bBottom.transform.Find("Chaoshi/FindCat6").gameObject;
                    }

                    MSingleton<StoryManager>.Ins.thiefGame.UpdateCatCount(chaoshiCat);
                }
                else
                {
                    door.SetActive(!door.activeInHierarchy);
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
                }

                return;
            }

            // Any other door during the cat task toggles normally.
            if (door.activeInHierarchy) {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
            }
            else {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOff);
            }
            door.SetActive(!door.activeInHierarchy);
            return;
        }

        // Outside the cat task, and for any door other than SchoolTopDoor, a click is a plain
        // toggle.
        if (door.activeInHierarchy)
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
        } else
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOff);
        }

        door.SetActive(!door.activeInHierarchy);
    }

    private GameObject chaoshiCat;
    private SchoolGameControl schoolGameControl;

    /// <summary>
    /// Reports state_b to the SchoolGameControl under bBottom "School", finding it only on the
    /// first call.
    /// </summary>
    private void SchoolGame()
    {
        if (!gameObject.name.Equals("SchoolTopDoor"))
        {
            return;
        }

        if (schoolGameControl == null)
        {
            schoolGameControl = MSingleton<ScenesManager>.Ins.bBottom.transform.Find("School")
                .GetComponent<SchoolGameControl>();
        }

        schoolGameControl.AddFindKid(SchoolGameControl.state_b);
    }

    //ai进到屋子
    public void UpdateAIDoorInfo(int aiID)
    {
        //如果字典已经有这个key则不处理
        if (enterAIDic.ContainsKey(aiID))
        {
            // A repeat call for an AI already inside starts its exit at once with no delay. When a
            // timed exit is pending (noAuto), the call is ignored; noAuto is one flag for the
            // whole door, not per AI.
            if (noAuto)
            {
                return;
            }

            StartCoroutine(WaitOutDoor(aiID, 0));
        }
        else
        {
            // On first arrival the listed IDs set noAuto and schedule their own exit. For example,
            // ID 69 comes back out 3s later, plus any waits inside WaitOutDoor. Any other ID stays
            // inside until a second call.
            float time = 0;
            enterAIDic.Add(aiID, time);
            if (aiID == 59)
            {
                noAuto = true;
                time = 15;
                StartCoroutine(WaitOutDoor(aiID, time));
            } else if (aiID == 61)
            {
                noAuto = true;
                time = 15;
                StartCoroutine(WaitOutDoor(aiID, time));
            } else if (aiID == 69)
            {
                noAuto = true;
                time = 3;
                StartCoroutine(WaitOutDoor(aiID, time));
            }
            else if (aiID == 22)
            {
                noAuto = true;
                time = 10;
                StartCoroutine(WaitOutDoor(aiID, time));
            }
            else if (aiID == 13)
            {
                noAuto = true;
                time = 15;
                StartCoroutine(WaitOutDoor(aiID, time));
            }
            else if (aiID == 14)
            {
                noAuto = true;
                time = 10;
                StartCoroutine(WaitOutDoor(aiID, time));
            } else if (aiID == 63)
            {
                noAuto = true;
                time = 10;
                StartCoroutine(WaitOutDoor(aiID, time));
            }

            // ID 93 at Red2Door1 runs BuyHouseManUp, which ends with its own 3s WaitOutDoor; at
            // any other door ID 93 gets a plain 3s exit.
            if (aiID == 93 && transform.name.Equals("Red2Door1"))
            {
                //买房男
                StartCoroutine(BuyHouseManUp());
            } else if(aiID == 93)
            {
                noAuto = true;
                time = 3;
                StartCoroutine(WaitOutDoor(aiID, time));
            }

            // An arrival during a running entry is already in enterAIDic, so that sequence's later
            // passes may still stop and hide it.
            if (isEnter)
            {
                return;
            }

            StartCoroutine(AIEnterDoor(aiID));
        }
    }

    //ai离开屋内
    private IEnumerator WaitOutDoor(int aiId, float time)
    {
        // Example with time 3 and nothing else running: after 3s Child is hidden, 0.5s later the
        // AI is shown, 0.5s later Child is shown, and 0.5s later speed is restored and the flags
        // are cleared, 4.5s in all. isEnter and isOut are checked only once each, so a longer
        // sequence can still overlap.
        yield return new WaitForSeconds(time);
        //如果正在进门等3s
        if (isEnter)
        {
            yield return new WaitForSeconds(3);
        }

        //如果正在出门等3s
        if (isOut)
        {
            yield return new WaitForSeconds(3);
        }

        isOut = true;
        //把门关掉
        if (door.activeInHierarchy)
        {
            door.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);
        //显示ai
        MSingleton<ScenesManager>.Ins.aiDic[aiId].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        //打开门
        door.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        //恢复ai
        MSingleton<ScenesManager>.Ins.aiDic[aiId].GetComponent<AIPathControl>().SetDefaultSpeed();
        // Once removed, a later call with this ID counts as a new arrival. noAuto is cleared for
        // every AI at this door.
        enterAIDic.Remove(aiId);
        noAuto = false;
        isOut = false;
    }

    //ai进屋
    private IEnumerator AIEnterDoor(int aiID)
    {
        // Set before the first wait so that arrivals during this sequence start no other entry.
        isEnter = true;
        //如果正在出门等3s
        if (isOut)
        {
            MSingleton<ScenesManager>.Ins.aiDic[aiID].GetComponent<AIPathControl>().Stop();
            yield return new WaitForSeconds(3);
        }
        //把门关掉
        if (door.activeInHierarchy)
        {
            door.SetActive(false);
        }

        // Each pass re-reads enterAIDic, so an AI added during one of the 0.5s waits is still
        // stopped and hidden by the later passes.
        foreach (KeyValuePair<int, float> kvp in enterAIDic)
        {
            MSingleton<ScenesManager>.Ins.aiDic[kvp.Key].GetComponent<AIPathControl>().Stop();
        }

        yield return new WaitForSeconds(0.5f);
        foreach (KeyValuePair<int, float> kvp in enterAIDic)
        {
            MSingleton<ScenesManager>.Ins.aiDic[kvp.Key].GetComponent<AIPathControl>().Stop();
            MSingleton<ScenesManager>.Ins.aiDic[kvp.Key].SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);
        foreach (KeyValuePair<int, float> kvp in enterAIDic)
        {
            MSingleton<ScenesManager>.Ins.aiDic[kvp.Key].SetActive(false);
        }

        door.SetActive(true);
        //派发出发剧情
        EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIEnterHome, aiID, 0);
        isEnter = false;
    }

    /// <summary>
    /// Runs 5s after ID 93 reaches Red2Door1. It hides the Red2Door2 child, moves AI 93 to
    /// BuyHouseManNode and shows it, then shows that child again. 5s later it hides the child and
    /// the AI again, moves the AI to a node from FindNode, and turns path control back on. It ends
    /// with the normal 3s exit through this door.
    /// </summary>
    private IEnumerator BuyHouseManUp()
    {
        yield return new WaitForSeconds(5);
        if (redUpDoor == null)
        {
            redUpDoor = MSingleton<ScenesManager>.Ins.bCenter.transform.Find("RedHouse2/body/Red2Door2/Child")
                .gameObject;
        }

        //把红房关掉
        if (redUpDoor.activeInHierarchy)
        {
            redUpDoor.SetActive(false);
        }

        // Path control is off for the whole staged move and is turned back on only once the AI is
        // at its final node.
        MSingleton<ScenesManager>.Ins.aiDic[93].GetComponent<AIPathControl>().enabled = false;
        MSingleton<ScenesManager>.Ins.aiDic[93].transform.position =
            MSingleton<ScenesManager>.Ins.storyNodes.Find("BuyHouseManNode").position;
        yield return new WaitForSeconds(0.5f);
        MSingleton<ScenesManager>.Ins.aiDic[93].SetActive(true);
        yield return new WaitForSeconds(0.5f);
        redUpDoor.SetActive(true);
        yield return new WaitForSeconds(5);
        //把红房关掉
        if (redUpDoor.activeInHierarchy)
        {
            redUpDoor.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);
        MSingleton<ScenesManager>.Ins.aiDic[93].SetActive(false);
        yield return new WaitForSeconds(0.5f);
        MSingleton<ScenesManager>.Ins.aiDic[93].transform.position =
            MSingleton<ScenesManager>.Ins.FindNode("GayNode1").position;
        MSingleton<ScenesManager>.Ins.aiDic[93].GetComponent<AIPathControl>().enabled = true;
        redUpDoor.SetActive(true);
        // Setting noAuto here makes repeat UpdateAIDoorInfo calls for this door be ignored until
        // the exit finishes.
        noAuto = true;
        StartCoroutine(WaitOutDoor(93, 3));
    }

    /// <summary>
    /// 销毁
    /// </summary>
    private void OnDestroy()
    {
        // Clears the record and stops any pending entry, exit or BuyHouseManUp sequence on this
        // object.
        enterAIDic.Clear();
        StopAllCoroutines();
    }

    public void StoryOpen()
    {
        // Hides Child and blocks clicks until StoryClose shows it again; the AI coroutines still
        // switch Child regardless of this flag.
        storyOpen = true;
        door.SetActive(false);
    }

    public void StoryClose()
    {
        storyOpen = false;
        door.SetActive(true);
    }
}

/*
 * Drives scripted scene stories for tasks: each task moves through numbered steps, and each step
 * can match a story row whose item string is parsed into typed commands. UpdateTask and AddNewTask
 * record a step, play its story through SetSceneStory, check trigger steps and persist the step.
 * SetSceneStory usually feeds story.output straight back into UpdateTask, so steps chain until one
 * waits on a timer, a move, a mini game or a task icon. Mini-game stories are parked in
 * taskLittleGameDic until a result event advances the task. On loading a save, SetRecordInfo
 * rebuilds the dictionaries and scene objects from TaskDataManaer and resumes unfinished tasks;
 * Init must run before all of this, and ClearData undoes its event subscriptions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State lives in public dictionaries keyed by task ID or mini-game ID, read and written by the
/// methods below.
/// </summary>
public class StoryManager : MSingleton<StoryManager>
{
    /// <summary>
    /// Item type keys matched against the part of each story item before its underscore;
    /// SetSceneStory compares them with Equals, so a match must be exact and case-sensitive.
    /// </summary>
    public const string type_little_game = "littlegame";
    public const string type_lock_camera = "lockcamera";
    public const string type_unlock_camera = "unlockcamera";
    public const string type_move = "move";                                         //移动到指定节点
    public const string type_reciprocat = "reciprocat";                             //往返移动两个节点
    public const string type_set_pos = "setpos";                                    //设置座标

    public const string type_set_direction = "setdirection";                        // 设置朝向

    public const string type_anim_idle = "animidle";
    public const string type_anim_smail = "animsmail";
    public const string type_anim_surprised = "animsurprised";
    public const string type_anim_surprised2 = "animsurprised2";
    public const string type_anim_cry = "animcry";

    /// <summary>
    /// The three chat types differ only in the AIChatType they send; in each the item value is
    /// parsed as the message ID.
    /// </summary>
    public const string type_chat_heart = "chatheart";
    public const string type_chat = "chat";
    public const string type_phiz_chat = "chatphiz";
    /// <summary>
    /// The value is a delay in whole seconds before the step advances.
    /// </summary>
    public const string type_time = "time";
    public const string type_transitions_anim = "transitionsanim";                  //过场动画
    public const string type_close_transitions_anim = "closetransitionsanim";
    /// <summary>
    /// The value is a mini-game ID whose icon in taskIconDic is shown.
    /// </summary>
    public const string type_show_task_icon = "showtaskicon";
    /// <summary>
    /// Passes story.need to UIStoryManager.AddOutPut and holds the automatic advance.
    /// </summary>
    public const string type_ui_story = "uistory";

    public Dictionary<int, int> taskDic;                    //key：任务ID，value：任务阶段
    /// <summary>
    /// Entries are added by UpdateLittleGameDic and removed when a result for that game arrives.
    /// </summary>
    public Dictionary<int, SceneStoryData.Param> taskLittleGameDic;               //key：游戏ID，value：story数据
    public Dictionary<int, int> finishTaskDic;              //key：任务ID，value：任务阶段
    /// <summary>
    /// Filled in Init from task rows with triggerStep above zero; CheckTriggerTask fires
    /// TriggerTask when a task reaches exactly that step.
    /// </summary>
    public Dictionary<int, int> triggerTaskData;              //key：任务ID，value：任务阶段

    public Dictionary<int, GameObject> taskIconDic;               //key：小游戏ID，value：小游戏图标
    public ThiefGameControl thiefGame;                      //小偷游戏

    /// <summary>
    /// Set to true only after SetRecordInfo has run through the RecoverMissionByData event.
    /// </summary>
    public bool canRecover;                                 //是否能恢复进度
    /// <summary>
    /// True while the camera follows an AI from a lockcamera item with auto false; any unlockcamera
    /// item clears it.
    /// </summary>
    public bool isStory;

    /// <summary>
    /// Reads MissionManager task data and the ScenesManager layer roots, so both must be ready
    /// first. The three event handlers added here are removed again in ClearData.
    /// </summary>
    public override void Init()
    {
        base.Init();
        taskDic = new Dictionary<int, int>();
        finishTaskDic = new Dictionary<int, int>();
        taskIconDic = new Dictionary<int, GameObject>();
        triggerTaskData = new Dictionary<int, int>();
        // Example: a task row with id 3 and triggerStep 305 stores 3 to 305; rows with triggerStep
        // 0 or below are left out.
        for (int i = 0; i < MSingleton<MissionManager>.Ins.mTaskData.param.Count; i++)
        {
            var item = MSingleton<MissionManager>.Ins.mTaskData.param[i];
            if (item.triggerStep > 0)
                triggerTaskData.Add(item.id, item.triggerStep);
        }

        taskLittleGameDic = new Dictionary<int, SceneStoryData.Param>();
        EventDispatcher.Add<LittleGameGradeInfo>(Events.GameEvent.PushLittleGameResult, OnPushLittleGameResult);
        EventDispatcher.Add<int, int>(Events.SceneStoryEvent.SendAIEnterHome, OnSendAIEnterHome);
        EventDispatcher.Add(Events.GameEvent.RecoverMissionByData, OnRecoverMissionByData);

        // Runs after the dictionaries are created, since it fills taskIconDic.
        InitTaskIconDic();

        // Can be null when missionRoot has no ThiefGameControl; StartOrPauseThief and ClearData
        // check for that.
        thiefGame = MSingleton<ScenesManager>.Ins.missionRoot.GetComponent<ThiefGameControl>();
    }

    // 开始或者结束 小偷偷懒游戏
    public void StartOrPauseThief(bool start)
    {
        // Does nothing without a thief game; SetSceneStory pauses it when a transition opens and
        // restarts it when the transition closes.
        if (thiefGame == null)
            return;

        if (start)
            thiefGame.StartGame();
        else
            thiefGame.PauseGame();
    }

    /// <summary>
    /// Collects mini-game icons from the nine scene layers into one dictionary, so icon IDs must be
    /// unique across all layers, not just within one.
    /// </summary>
    public void InitTaskIconDic()
    {
        InitTaskIcon(MSingleton<ScenesManager>.Ins.bBottom.transform);
        InitTaskIcon(MSingleton<ScenesManager>.Ins.bCenter.transform);
        InitTaskIcon(MSingleton<ScenesManager>.Ins.bTop.transform);
        InitTaskIcon(MSingleton<ScenesManager>.Ins.bMostTop.transform);
        InitTaskIcon(MSingleton<ScenesManager>.Ins.pMostTop.transform);
        InitTaskIcon(MSingleton<ScenesManager>.Ins.pTop.transform);
        InitTaskIcon(MSingleton<ScenesManager>.Ins.pCenter.transform);
        InitTaskIcon(MSingleton<ScenesManager>.Ins.pBottom.transform);
        InitTaskIcon(MSingleton<ScenesManager>.Ins.pMostBottom.transform);
    }

    public void InitTaskIcon(Transform parent)
    {
        // The true argument includes inactive children, so icons already hidden in the scene are
        // still found.
        TaskIconControl[] icons = parent.GetComponentsInChildren<TaskIconControl>(true);
        for (int i = 0, max = icons.Length; i < max; i++)
        {
            // On a repeated ID the error is logged and the scan of this parent stops, leaving its
            // later icons unregistered.
            if (taskIconDic.ContainsKey(icons[i].littleGameID))
            {
                Debug.LogError(parent.name + " 有重复ID的挑战任务图标  littleGameID：" + icons[i].littleGameID);
                return;
            }
            // Icons start hidden; SetSceneStory or SetRecordInfo shows one when a story reaches a
            // showtaskicon item.
            icons[i].gameObject.SetActive(false);
            taskIconDic.Add(icons[i].littleGameID, icons[i].gameObject);
        }
    }

    /// <summary>
    /// Resets task progress and unsubscribes the handlers added in Init; StopAllCoroutines also
    /// cancels any pending WaitStartNextStep delay, so no step advances after the reset.
    /// </summary>
    public void ClearData()
    {
        taskDic.Clear();
        taskLittleGameDic.Clear();
        finishTaskDic.Clear();
        triggerTaskData.Clear();
        EventDispatcher.Remove<LittleGameGradeInfo>(Events.GameEvent.PushLittleGameResult, OnPushLittleGameResult);
        EventDispatcher.Remove<int, int>(Events.SceneStoryEvent.SendAIEnterHome, OnSendAIEnterHome);
        EventDispatcher.Remove(Events.GameEvent.RecoverMissionByData, OnRecoverMissionByData);

        StopAllCoroutines();

        if (thiefGame != null)
        {
            thiefGame.Reset();
        }
    }

    /// <summary>
    /// Results for games not registered in taskLittleGameDic are ignored, so only a game started by
    /// a story can move a task.
    /// </summary>
    private void OnPushLittleGameResult(LittleGameGradeInfo info)
    {
        Debug.Log("-------------OnPushLittleGameResult gameID:" + info.id + "  isWin:" + info.isWin + "   grade:" + info.grade);
        if (taskLittleGameDic.ContainsKey(info.id))
        {
            if (info.isWin)
            {
                // Per-game scene changes on a win, reached through fixed AI IDs and child paths in
                // the scene.
                if (info.id == 2)
                {
                    MSingleton<ScenesManager>.Ins.aiDic[4].SetActive(true);
                }
                else if (info.id == 4)
                {
                    MSingleton<ScenesManager>.Ins.aiDic[83].GetComponent<ManholeCoverManControl>().MoveOut();
                }
                else if (info.id == 7)
                {
                    // Hides the bag that RecordJPKidStart shows for mini game 7.
                    MSingleton<ScenesManager>.Ins.aiDic[45].transform.Find("JPKidBag").gameObject.SetActive(false);
                }
                else if (info.id == 8)
                {
                    // The same door that RecordJPGame hides for task 2 above step 2016.
                    MSingleton<ScenesManager>.Ins.bBottom.transform.Find("RobberBuild/Garage/Door").gameObject.SetActive(false);
                }

                if (taskIconDic.ContainsKey(info.id))
                {
                    taskIconDic[info.id].SetActive(false);
                }
                // The task moves to the output step of the story that started the game, so that
                // story's chain continues from there.
                UpdateTask(taskLittleGameDic[info.id].taskID, taskLittleGameDic[info.id].output);
            }
            // The entry is dropped on a loss too, so UpdateLittleGameDic accepts the same game ID
            // when its story is played again.
            taskLittleGameDic.Remove(info.id);
        }
    }

    /// <summary>
    /// First-time entry for a task: unlike UpdateTask it neither checks for completion nor calls
    /// AddOutPut. Task 0 and tasks already present are ignored, so a repeat call cannot reset a
    /// step.
    /// </summary>
    public void AddNewTask(int taskId, int step)
    {
        if(taskId == 0)
        {
            return;
        }
        if (taskDic.ContainsKey(taskId))
            return;
        Debug.Log("--------------AddNewTask taskId:" + taskId + "step:" + step);
        taskDic.Add(taskId, step);
        // Plays the story for this step, which may call UpdateTask and advance the task further
        // before the trigger check and save below run.
        SetSceneStory(step, true);
        CheckTriggerTask(taskId, step);
        MSingleton<TaskDataManaer>.Ins.UpdateStep(taskId, step);
    }

    /// <summary>
    /// Fires TriggerTask only when the step equals the trigger step exactly; steps passed on the
    /// way do nothing.
    /// </summary>
    private void CheckTriggerTask(int taskId, int step)
    {
        if(triggerTaskData.ContainsKey(taskId))
        {
            int triggerStep = triggerTaskData[taskId];
            if(triggerStep == step)
                EventDispatcher.Trigger(Events.GameEvent.TriggerTask, taskId);
        }
    }
    
    /// <summary>
    /// Main entry for moving a task to a step. A zero task or step is ignored, which also ends
    /// chains whose story output is 0. Example: UpdateTask(5, 502) with task 5 at 501 stores 502,
    /// plays the story whose need is 502, checks whether 502 is task 5's overStep, adds the UI
    /// output, checks the trigger and saves the step.
    /// </summary>
    public void UpdateTask(int taskId, int step)
    {
        if(taskId == 0 || step == 0)
        {
            return;
        }
        if(!taskDic.ContainsKey(taskId))
        {
            AddNewTask(taskId, step);
            return;
        }
        Debug.Log("-------------UpdateTask taskId:" + taskId + "step:" + step);
        taskDic[taskId] = step;
        // SetSceneStory can recurse into UpdateTask with the next step, so later steps may be
        // applied before TaskFinish and the calls below run for this one.
        SetSceneStory(step, true);
        TaskFinish(taskId, step);
        // Only this path passes the step to AddOutPut; a task's first step, set through
        // AddNewTask, does not.
        MSingleton<UIStoryManager>.Ins.AddOutPut(step);
        CheckTriggerTask(taskId, step);
        MSingleton<TaskDataManaer>.Ins.UpdateStep(taskId, step);
    }

    /// <summary>
    /// Looks up the task row and, only when step equals its overStep, fires the finish event and
    /// records the task in finishTaskDic; a recorded task is never finished twice. aiObj, when
    /// given, replaces the row's main AI in the main-character event.
    /// </summary>
    public void TaskFinish(int taskId, int step, GameObject aiObj = null)
    {
        if (finishTaskDic.ContainsKey(taskId))
            return;
        
        List<TaskData.Param> taskList = MSingleton<MissionManager>.Ins.mTaskData.param;
        for (int i = 0, max = taskList.Count; i < max; i++)
        {
            TaskData.Param item = taskList[i];
            // The loop stops at the first row with this ID whether or not the step is the
            // finishing one.
            if (item.id == taskId)
            {
                if (item.overStep == step)
                {
                    if (taskId == 1 && MSingleton<MissionManager>.Ins.NowMissionID != 0)
                        SaveOldTaskFinish();//老婆婆完成任务
                    // Dialog, Transmit and RecordAppear tasks finish without a character; other
                    // types need aiObj or a positive mainAIID, otherwise an error is logged but
                    // the task is still recorded as finished.
                    if (item.type == (int)TaskType.Dialog || item.type == (int)TaskType.Transmit || item.type == (int)TaskType.RecordAppear)
                        EventDispatcher.Trigger<int>(Events.GameEvent.TaskFinish, taskId);
                    else if (aiObj != null)
                        EventDispatcher.Trigger(Events.GameEvent.TaskFinishWithMainCharacter, taskId, aiObj);
                    else if (item.mainAIID > 0)
                        EventDispatcher.Trigger(Events.GameEvent.TaskFinishWithMainCharacter, taskId, MSingleton<ScenesManager>.Ins.aiDic[item.mainAIID]);
                    else
                        Debug.LogError("完成任务角色ID有误 mainAIID：" + item.mainAIID);

                    finishTaskDic.Add(taskId, step);
                    Debug.Log("------------finishTaskDic taskId:" + taskId);
                }
                break;
            }
        }
    }

    public void OnRecoverMissionByData()
    {
        // canRecover is set only after the restore has run.
        SetRecordInfo();
        canRecover = true;
    }

    //恢复游戏进度
    public void SetRecordInfo()
    {
        // Works in passes: mark saved finished tasks and replay their end-state scene changes,
        // load saved steps with per-task corrections and re-show task icons, let each AI restore
        // itself, then resume unfinished tasks and apply the task 2, 5 and 14 restores.
        Debug.Log("------------------------SetRecordInfo");
        List<SceneStoryData.Param> storyList = MSingleton<MissionManager>.Ins.mSceneStoryData.param;
        // 已经完成的任务
        for (int i = 0; i < MSingleton<TaskDataManaer>.Ins.taskFinishedList.Count; i++)
        {
            // Dictionary.Add throws on an existing key, so this expects finishTaskDic to be empty
            // and the saved list to hold each task once.
            finishTaskDic.Add(MSingleton<TaskDataManaer>.Ins.taskFinishedList[i], i);

            // 以下任务无法记录阶段值，只能全部记录为已经完成
            if (MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 7)
                RecordKlotskiGame();
            else if (MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 8)
                RecordRobetGame();
            else if (MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 10)
                RecordTurtleOver();
            else if (MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 11)
                RecordSister();
            else if (MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 12)
                RecordHotDogOver();
            else if (MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 13)
                RecordMachOver();
            else if(MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 15)
                RecordPlumberOver();
            else if(MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 16)
                RecordSchool();
            else if(MSingleton<TaskDataManaer>.Ins.taskFinishedList[i] == 17)
                RecordAntennaOver();
        }

        // key：任务ID，value：阶段
        foreach (KeyValuePair<string, int> item in MSingleton<TaskDataManaer>.Ins.nowStepDic)
        {
            // Saved keys are strings; int.Parse throws on a key that is not a number.
            int taskID = int.Parse(item.Key);

            if (taskDic.ContainsKey(taskID))
                taskDic[taskID] = item.Value;
            else
                taskDic.Add(taskID, item.Value);

            // Example: a saved task 16 step of 506 is restored as 503; 503 itself, and 510 or
            // above, stay as saved.
            if (taskID == 16 && item.Value > 503 && item.Value < 510)
                taskDic[taskID] = 503;
            // Tasks 7, 8, 9 and 11 past their threshold are restored to a final step and, if not
            // yet recorded, marked finished with their grade added and saved. Example: task 8
            // saved at 804 becomes 805 and adds 5 to nowGrad.
            if (taskID == 7 && item.Value >= 703)
            {
                taskDic[taskID] = 705;
                if (!finishTaskDic.ContainsKey(7))
                {
                    finishTaskDic.Add(7, 0);
                    MSingleton<TaskDataManaer>.Ins.nowGrad += 5;
                    MSingleton<TaskDataManaer>.Ins.SaveNowGrad();
                    MSingleton<TaskDataManaer>.Ins.UpdateFinishedTask(7);
                }
            }
            if (taskID == 8 && item.Value >= 803)
            {
                taskDic[taskID] = 805;
                if (!finishTaskDic.ContainsKey(8))
                {
                    finishTaskDic.Add(8, 0);
                    MSingleton<TaskDataManaer>.Ins.nowGrad += 5;
                    MSingleton<TaskDataManaer>.Ins.SaveNowGrad();
                    MSingleton<TaskDataManaer>.Ins.UpdateFinishedTask(8);
                }
            }
            if (taskID == 9 && item.Value >= 902)
            {
                taskDic[taskID] = 904;
                if (!finishTaskDic.ContainsKey(9))
                {
                    finishTaskDic.Add(9, 0);
                    MSingleton<TaskDataManaer>.Ins.nowGrad += 2;
                    MSingleton<TaskDataManaer>.Ins.SaveNowGrad();
                    MSingleton<TaskDataManaer>.Ins.UpdateFinishedTask(9);
                }
            }
            if (taskID == 11 && item.Value >= 1204)
            {
                taskDic[taskID] = 1206;
                if (!finishTaskDic.ContainsKey(11))
                {
                    finishTaskDic.Add(11, 0);
                    MSingleton<TaskDataManaer>.Ins.nowGrad += 5;
                    MSingleton<TaskDataManaer>.Ins.SaveNowGrad();
                    MSingleton<TaskDataManaer>.Ins.UpdateFinishedTask(11);
                }
            }
            // The finished check is part of the condition, so task 15 at 602 or above is handled
            // once: it is set to 603, marked finished and adds 5.
            if (taskID == 15 && item.Value >= 602 && !finishTaskDic.ContainsKey(15))
            {
                taskDic[taskID] = 603;
                finishTaskDic.Add(15, 0);
                MSingleton<TaskDataManaer>.Ins.nowGrad += 5;
                MSingleton<TaskDataManaer>.Ins.SaveNowGrad();
                MSingleton<TaskDataManaer>.Ins.UpdateFinishedTask(15);

                // 超凡提前完成时添加马桶任务完成记录
                RecordPlumberOver();
            }


            // 记录此时游戏状态
            for (int i = 0, max = storyList.Count; i < max; i++)
            {
                SceneStoryData.Param story = storyList[i];
                // Picks stories of this task whose need equals the restored step, so icons and
                // mini games match the step the player stopped at.
                if (story.taskID == taskID && story.need == taskDic[taskID])
                {
                    List<SceneArryItem> itemList = AnalysisSceneStoryData(story.arrys);
                    for (int j = 0, count = itemList.Count; j < count; j++)
                    {
                        if (itemList[j].type.Equals(type_show_task_icon))
                        {
                            // The icon item value is the mini-game ID; registering the story lets
                            // a later result advance the task as in live play.
                            int littleGameID = int.Parse(itemList[j].value);

                            UpdateLittleGameDic(littleGameID, story);
                            // Indexes taskIconDic directly, so the ID must have an icon registered
                            // by InitTaskIconDic.
                            taskIconDic[littleGameID].SetActive(true);

                            // Mini game 7 also needs the bag on AI 45 that a win for that game
                            // hides again.
                            if (littleGameID == 7)
                                RecordJPKidStart();

                            // These partial restores are chosen by the story's task, not by the
                            // mini-game ID.
                            if (story.taskID == 7)
                                RecordKlotskiGame();
                            else if (story.taskID == 8)
                                RecordRobetGame();
                            else if(story.taskID == 11)
                                RecordSister();
                            else if (story.taskID == 13)
                                RecordMachStart();
                            else if(story.taskID == 15)
                                RecordPlumberStart();
                            else if(story.taskID == 16)
                                RecordSchool();
                        }
                    }
                }
            }
        }

        //恢复AI聊天及互动状态
        foreach (KeyValuePair<int, GameObject> item in MSingleton<ScenesManager>.Ins.aiDic)
        {
            // Each AI that has an AIStoryControl restores its own chat and interaction state.
            if (item.Value != null && item.Value.GetComponent<AIStoryControl>() != null)
            {
                item.Value.GetComponent<AIStoryControl>().SetRecordInfo();
            }
        }

        // A task saved in the middle of its story goes on from the saved step, re-entered through
        // UpdateTask as RecordJPGame does for task 2 from 2018 on.
        foreach (KeyValuePair<int, int> item in new Dictionary<int, int>(taskDic))
        {
            // Finished tasks are skipped; each other task replays the story for its saved step,
            // which can chain on to later steps.
            if ((item.Key != 2 || item.Value < 2018) && !finishTaskDic.ContainsKey(item.Key))
                UpdateTask(item.Key, item.Value);
        }

        // These run after the resume loop and read the restored taskDic and finishTaskDic.
        RecordJPGame();
        RecordFlagKidGame();
        RecordMusicGame();
    }

    /// <summary>
    /// Called from TaskFinish when task 1 finishes while NowMissionID is not 0; passes four
    /// story-node positions to UpdateAIPosStep under keys 4 to 7.
    /// </summary>
    void SaveOldTaskFinish()
    {
        MSingleton<TaskDataManaer>.Ins.UpdateAIPosStep(4, MSingleton<ScenesManager>.Ins.storyNodes.transform.Find("OldOver").position);
        MSingleton<TaskDataManaer>.Ins.UpdateAIPosStep(5, MSingleton<ScenesManager>.Ins.storyNodes.transform.Find("RedWomanOver").position);
        MSingleton<TaskDataManaer>.Ins.UpdateAIPosStep(6, MSingleton<ScenesManager>.Ins.storyNodes.transform.Find("CemeteryManOver").position);
        MSingleton<TaskDataManaer>.Ins.UpdateAIPosStep(7, MSingleton<ScenesManager>.Ins.storyNodes.transform.Find("OldNearOver").position);
    }

    /// <summary>
    /// Puts the scene into the end state of task 10 and marks it finished with 2 grade points once.
    /// Reached from the saved finished list, task 10 is already in finishTaskDic, so no grade is
    /// added; only the call from RecordPlumberStart can add it.
    /// </summary>
    void RecordTurtleOver()
    {
        MSingleton<ScenesManager>.Ins.bTop.transform.Find("XiaShuiDaoTurtle/ManholeCover").GetComponent<Animator>().Play("ManholeCoverIdle");
        GameObject.Destroy(MSingleton<ScenesManager>.Ins.bTop.transform.Find("XiaShuiDaoTurtle/ManholeCover/jinggai/Turtle").gameObject);
        GameObject.Destroy(MSingleton<ScenesManager>.Ins.bMostTop.transform.Find("AppleTree/apple").gameObject);
        if (!finishTaskDic.ContainsKey(10))
        {
            finishTaskDic.Add(10, 0);
            MSingleton<TaskDataManaer>.Ins.nowGrad += 2;
            MSingleton<TaskDataManaer>.Ins.SaveNowGrad();
            MSingleton<TaskDataManaer>.Ins.UpdateFinishedTask(10);
        }
    }

    void RecordPlumberOver()
    {
        // Moves AI 83 under the pBottom layer at node ManholeCoverNode7, then closes the manhole
        // through StoryClose.
        MSingleton<ScenesManager>.Ins.aiDic[83].transform.SetParent(MSingleton<ScenesManager>.Ins.pBottom.transform);
        MSingleton<ScenesManager>.Ins.aiDic[83].transform.position =
            MSingleton<ScenesManager>.Ins.FindNode("ManholeCoverNode7").transform.position;

        MSingleton<ScenesManager>.Ins.bTop.transform.Find("XiaShuiDaoTurtle").GetComponent<BaseManholeCoverControl>().StoryClose();
    }

    void RecordPlumberStart()
    {
        // The task 10 end state is applied first so the manhole starts from it before StoryOpen
        // and SetMan.
        if (!finishTaskDic.ContainsKey(10))
            RecordTurtleOver();

        Transform XiaShuiDao = MSingleton<ScenesManager>.Ins.bTop.transform.Find("XiaShuiDaoTurtle");
        XiaShuiDao.GetComponent<BaseManholeCoverControl>().StoryOpen();
        XiaShuiDao.GetComponent<BaseManholeCoverControl>().SetMan();
    }

    void RecordHotDogOver()
    {
        MSingleton<ScenesManager>.Ins.bTop.transform.Find("StreetStallHotDog/regou").gameObject.SetActive(false);
    }

    void RecordAntennaOver()
    {
        MSingleton<ScenesManager>.Ins.bCenter.transform.Find("RedHouse1/body/RedWindowStory").GetComponent<BaseWindowControl>().RecordAntennaOver();
        MSingleton<ScenesManager>.Ins.bCenter.transform.Find("RedHouse1/frame").GetComponent<AntennaControl>().ResetOver();
    }

    void RecordJPKidStart()
    {
        MSingleton<ScenesManager>.Ins.aiDic[45].transform.Find("JPKidBag").gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores task 2 by step ranges that overlap: 1 to 2017 starts AI 89 going back and forth,
    /// above 2016 hides the garage door, and 2018 or more places the characters at their end
    /// positions and resumes the task. Example: a saved 2017 does the first two; a saved 2020 does
    /// the last two.
    /// </summary>
    void RecordJPGame()
    {
        if (!taskDic.ContainsKey(2))
        {
            return;
        }
        if(taskDic[2] > 0 && taskDic[2] <= 2017)
        {
            MSingleton<ScenesManager>.Ins.aiDic[89].GetComponent<AIStoryControl>().AIReciprocat("Robber,CenterRight2Node32");
        }
        if (taskDic[2] > 2016)
        {
            MSingleton<ScenesManager>.Ins.bBottom.transform.Find("RobberBuild/Garage/Door").gameObject.SetActive(false);
        }
        if (taskDic[2] >= 2018)
        {
            MSingleton<ScenesManager>.Ins.aiDic[33].GetComponent<AIStoryControl>().SetAIPos("JPNearOldOver");             // 设置Over位置
            MSingleton<ScenesManager>.Ins.aiDic[45].GetComponent<AIStoryControl>().SetAIPos("JPKidOver");                 // 小孩设置Over位置
            MSingleton<ScenesManager>.Ins.aiDic[89].GetComponent<AIStoryControl>().SetAIPos("JPPoliceBOver");

            MSingleton<ScenesManager>.Ins.aiDic[105].GetComponent<AIStoryControl>().SetAIPos("JPSunGlassesManOver");
            MSingleton<ScenesManager>.Ins.aiDic[105].transform.SetParent(MSingleton<ScenesManager>.Ins.pCenter.transform);
            MSingleton<ScenesManager>.Ins.aiDic[108].GetComponent<AIStoryControl>().SetAIPos("JPBossOver");

            MSingleton<ScenesManager>.Ins.pMostBottom.transform.Find("CarPoliceStory").gameObject.SetActive(true);
            MSingleton<ScenesManager>.Ins.pTop.transform.Find("RobberMan110").gameObject.SetActive(true);

            MSingleton<ScenesManager>.Ins.aiDic[89].GetComponent<AISpineControl>().SetAnim("idle");
            MSingleton<ScenesManager>.Ins.aiDic[89].GetComponent<AIPathControl>().SetStoryDirection(1);

            MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[108]);

            // Steps above 2025 resume at 2027, and steps from 2018 to 2025 at 2025; UpdateTask
            // then plays the story for that step.
            if (taskDic[2] > 2025)
                UpdateTask(2, 2027);
            else
                UpdateTask(2, 2025);
        }
    }
    void RecordSchool()
    {
        MSingleton<ScenesManager>.Ins.bBottom.transform.Find("School").GetComponent<SchoolGameControl>().RecordData();
    }
    void RecordMachStart()
    {
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[24]);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[42]);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[15]);
    }
    /// <summary>
    /// Closes the same chats as RecordMachStart and also sets AI 42 to its idle animation.
    /// </summary>
    void RecordMachOver()
    {
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[24]);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[42]);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[15]);
        MSingleton<ScenesManager>.Ins.aiDic[42].GetComponent<AISpineControl>().SetAnim("idle");
    }
    /// <summary>
    /// Only closes the chats of AIs 10 and 11; no other scene state is restored here.
    /// </summary>
    void RecordSister()
    {
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[10]);
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[11]);
    }

    void RecordKlotskiGame()
    {
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[81]);
    }

    void RecordRobetGame()
    {
        MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[84]);
    }

    /// <summary>
    /// Tasks 5 and 14 have no step restore of their own here; once recorded as finished, only the
    /// chat of their AI is closed.
    /// </summary>
    void RecordFlagKidGame()
    {
        if (finishTaskDic.ContainsKey(5))
        {
            MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[79]);
        }
    }

    void RecordMusicGame()
    {
        if (finishTaskDic.ContainsKey(14))
        {
            MSingleton<AIChatManager>.Ins.CloseChat(MSingleton<ScenesManager>.Ins.aiDic[111]);
        }
    }

    /// <summary>
    /// Returns 0 for a task not yet started; UpdateTask treats step 0 as no step, so passing this
    /// value back into UpdateTask does nothing.
    /// </summary>
    public int GetCurTaskStep(int taskId)
    {
        if (!taskDic.ContainsKey(taskId))
            return 0;
        return taskDic[taskId];
    }

    //更新当前小游戏故事情节
    public bool UpdateLittleGameDic(int gameID, SceneStoryData.Param story)
    {

        // Returns false for a game already waiting on a result; SetSceneStory stops the whole
        // story on false, so a story is not applied twice while its game is pending.
        if (taskLittleGameDic.ContainsKey(gameID))
        {
            return false;
        }
        
        taskLittleGameDic.Add(gameID, story);
        return true;
    }

    //设置剧情
    public void SetSceneStory(int step, bool auto)
    {
        // Takes the first story row whose need equals step without checking its task, so need
        // values must be unique across all tasks. Items run in listed order; both calls in this
        // class pass auto as true, and auto only changes how lockcamera behaves.
        Debug.Log("---------SetSceneStory step:" + step);
        if (MSingleton<MissionManager>.Ins.mSceneStoryData == null)
            return;

        List<SceneStoryData.Param> storyList = MSingleton<MissionManager>.Ins.mSceneStoryData.param;
        SceneStoryData.Param story = null;

        for (int i = 0, max = storyList.Count; i < max; i++)
        {
            SceneStoryData.Param item = storyList[i];
            if (item.need == step)
            {
                story = storyList[i];
                break;
            }
        }

        // A step with no story row ends the chain: nothing plays and the task stays at this step.
        if (story == null)
            return;

        Debug.Log("---------SetSceneStory story:" + story.id);

        int aiID = story.aiID;
        // If several time items appear, the last one sets the delay.
        int time = 0;       // 延迟时间
        bool needTime = false;
        bool hasSpecialOp = false;

        //拆分数据
        List<SceneArryItem> itemList = AnalysisSceneStoryData(story.arrys);
        for (int i = 0, max = itemList.Count; i < max; i++)
        {
            SceneArryItem item = itemList[i];

            if (item.type.Equals(type_little_game))             //开始小游戏
            {
                int gameID = int.Parse(item.value);

                // Returning here also skips every later item and the automatic advance.
                if (!UpdateLittleGameDic(gameID, story))           //把当前小游戏数据保存到字典
                    return;


                // The task advances when OnPushLittleGameResult receives a win for this game ID.
                MSingleton<MissionManager>.Ins.LoadLittleGame(gameID);
                hasSpecialOp = true;
            }
            else if (item.type.Equals(type_show_task_icon))
            {
                int gameID = int.Parse(item.value);

                if (!UpdateLittleGameDic(gameID, story))           //把当前小游戏数据保存到字典
                    return;

                // A missing icon is logged and the story stops, with the game already registered
                // in taskLittleGameDic.
                if (taskIconDic.ContainsKey(gameID))
                {
                    taskIconDic[gameID].SetActive(true);
                }
                else
                {
                    Debug.Log("挑战任务图标不存在，游戏ID:" + gameID);
                    return;
                }
                hasSpecialOp = true;
            }
            else if (item.type.Equals(type_chat))                    //播放聊天
            {
                AIStorySendMsg sendMsg = new AIStorySendMsg();
                sendMsg.aiID = aiID;
                sendMsg.need = step;
                sendMsg.type = AIChatType.Text;
                sendMsg.awake = 0;
                // int.Parse throws if the item has no value or a value that is not a number.
                sendMsg.msgID = int.Parse(item.value);
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIChat, sendMsg);
            }
            else if (item.type.Equals(type_chat_heart))
            {
                AIStorySendMsg sendMsg = new AIStorySendMsg();
                sendMsg.aiID = aiID;
                sendMsg.need = step;
                sendMsg.type = AIChatType.HeartText;
                sendMsg.awake = 0;
                sendMsg.msgID = int.Parse(item.value);
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIChat, sendMsg);
            }
            else if (item.type.Equals(type_phiz_chat))
            {
                AIStorySendMsg sendMsg = new AIStorySendMsg();
                sendMsg.aiID = aiID;
                sendMsg.need = step;
                sendMsg.type = AIChatType.Phiz;
                sendMsg.awake = 0;
                sendMsg.msgID = int.Parse(item.value);
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIChat, sendMsg);
            }
            else if (item.type.Equals(type_anim_idle))
            {
                // Each animation item sends its own type string as the animation key.
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIAnim, aiID, type_anim_idle);
            }
            else if (item.type.Equals(type_anim_smail))
            {
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIAnim, aiID, type_anim_smail);
            }
            else if (item.type.Equals(type_anim_surprised))
            {
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIAnim, aiID, type_anim_surprised);
            }
            else if (item.type.Equals(type_anim_surprised2))
            {
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIAnim, aiID, type_anim_surprised2);
            }
            else if (item.type.Equals(type_anim_cry))
            {
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIAnim, aiID, type_anim_cry);
            }
            else if (item.type.Equals(type_move))                   //移动
            {
                hasSpecialOp = true;
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIMove, aiID, item.value, story.output);
            }
            else if (item.type.Equals(type_reciprocat))              //往返
            {
                hasSpecialOp = true;
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAIReciprocat, aiID, item.value, story.output);
            }
            else if (item.type.Equals(type_set_pos))                 //直接设置位置
            {
                // Unlike move and reciprocat, setpos does not hold the advance, so the chain goes
                // on at once.
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAISetPos, aiID, item.value, story.output);
            }
            else if (item.type.Equals(type_set_direction))
            {
                EventDispatcher.Trigger(Events.SceneStoryEvent.SendAISetDirection, aiID, int.Parse(item.value), story.output);
            }
            else if (item.type.Equals(type_lock_camera))                  //锁定镜头
            {
                // With a positive aiID the camera follows that AI, except that in auto mode step
                // 1017 skips the follow and holds the advance instead; a zero or negative aiID
                // locks the camera without a target.
                if (aiID > 0)
                {
                    if (auto)
                    {
                        if (step == 1017)
                            hasSpecialOp = true;
                        else
                            MSingleton<ScenesManager>.Ins.CameraFollowAI(true, MSingleton<ScenesManager>.Ins.aiDic[aiID].transform);
                    }
                    else
                    {
                        isStory = true;
                        MSingleton<ScenesManager>.Ins.CameraFollowAI(true, MSingleton<ScenesManager>.Ins.aiDic[aiID].transform);
                    }
                }
                else
                {
                    MSingleton<ScenesManager>.Ins.LockOrUnLockCamera(true);
                }
            }
            else if (item.type.Equals(type_unlock_camera))           //解除锁定
            {
                // Releases the camera from the AI when there is one; isStory is cleared either
                // way.
                if (aiID > 0)
                    MSingleton<ScenesManager>.Ins.LockOrFollowCamera(false, MSingleton<ScenesManager>.Ins.aiDic[aiID].transform);
                else
                    MSingleton<ScenesManager>.Ins.LockOrFollowCamera(false);

                isStory = false;
            }
            else if (item.type.Equals(type_transitions_anim))
            {
                // The loading panel covers the scene change, and the thief game stays paused until
                // a closetransitionsanim item restarts it.
                MSingleton<UIManager>.Ins.Open(PanelName.LoadingPanel);
                StartOrPauseThief(false);
            }
            else if(item.type.Equals(type_close_transitions_anim))
            {
                MSingleton<UIManager>.Ins.Close(PanelName.LoadingPanel, false);
                StartOrPauseThief(true);

                if (story.taskID == 16)
                {
                    // Task 16 is the only task that advances when the transition closes, so the
                    // usual automatic step below must not advance it again.
                    MSingleton<ScenesManager>.Ins.aiDic[40].GetComponent<AIPathControl>().speed = 80;        //还原超凡冲速度
                    UpdateTask(story.taskID, story.output);
                    hasSpecialOp = true;
                }
                // The robbers are caught behind the transition: the scene is set as a restore
                // sets it from 2018 on (the police car and the robber appear), and goes on at 2025.
                else if (story.taskID == 2)
                    RecordJPGame();

            }
            else if (item.type.Equals(type_ui_story))
            {
                // Passes story.need, the current step, whereas UpdateTask passes the step it moved
                // to.
                MSingleton<UIStoryManager>.Ins.AddOutPut(story.need);
                hasSpecialOp = true;
            }
            else if (item.type.Equals(type_time))                   //需要等待时间并执行下一步
            {
                // The advance waits in WaitStartNextStep instead of running at once.
                needTime = true;
                time = int.Parse(item.value);
            }
        }

        // Move, reciprocat, mini game, task icon and UI story items each end their step in another
        // way, for example through story.output passed to the mover or through a mini-game result,
        // so advancing here would skip a step.
        if (hasSpecialOp)                                             //有特殊需求时不会自动设置下一步
        {
            return;
        }

        if (needTime)
        {
            // A time item delays UpdateTask by that many seconds; ClearData stops this coroutine.
            StartCoroutine(WaitStartNextStep(story.taskID, story.output, time));
        }
        else                                                      //设置下一步
        {
            // Example: a story with need 301, output 302 and only chat items advances at once to
            // 302 through UpdateTask.
            UpdateTask(story.taskID, story.output);
        }
    }

    IEnumerator WaitStartNextStep(int taskID, int step, int time)
    {
        // WaitForSeconds counts scaled game time, so a Time.timeScale of 0 also holds the delay.
        yield return new WaitForSeconds(time);
        UpdateTask(taskID, step);
    }

    public void OnSendAIEnterHome(int aiID, int state)
    {
    }

    /// <summary>
    /// Linear search of the character rows; returns 0 when the AI ID has no row, a value UpdateTask
    /// and AddNewTask ignore as a task ID.
    /// </summary>
    public int GetTaskID(int aiID)
    {
        List<CharactData.Param> itemList = MSingleton<MissionManager>.Ins.mCharactData.param;
        for (int i = 0, max = itemList.Count; i < max; i++)
        {
            if (itemList[i].id == aiID)
                return itemList[i].taskID;
        }
        return 0;
    }

    /// <summary>
    /// Example: "chat_101|time_2|lockcamera" gives chat with 101, time with 2 and lockcamera with a
    /// null value; a string without a bar becomes one item.
    /// </summary>
    public List<SceneArryItem> AnalysisSceneStoryData(string arrys)
    {
        List<SceneArryItem> itemList = new List<SceneArryItem>();
        if (arrys.Contains("|"))
        {
            string[] itemStrs = arrys.Split('|');
            for (int i = 0, max = itemStrs.Length; i < max; i++)
            {
                itemList.Add(AnalysisItem(itemStrs[i]));
            }
        }
        else
        {
            itemList.Add(AnalysisItem(arrys));
        }
        return itemList;
    }

    /// <summary>
    /// Splits on the underscore and keeps only the first two parts, so a value cannot itself
    /// contain an underscore; without an underscore the whole text is the type.
    /// </summary>
    public SceneArryItem AnalysisItem(string arrys)
    {
        SceneArryItem item = new SceneArryItem();
        if (arrys.Contains("_"))
        {
            string[] strs = arrys.Split('_');
            item.type = strs[0];
            item.value = strs[1];
        }
        else
        {
            item.type = arrys;
        }
        return item;
    }

    /// <summary>
    /// One parsed story command: type is compared with the type_ constants, and value stays a
    /// string until its handler parses it.
    /// </summary>
    public class SceneArryItem
    {
        public string type;
        public string value;
    }
}

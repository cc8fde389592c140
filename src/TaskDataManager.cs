/*
 * Keeps one level's task progress, thought records, AI step and position states and task tips in
 * memory. Each is persisted as LitJson text in PlayerPrefs under a fixed prefix plus the mission
 * id. LoadMissionData swaps in a level's data when MissionManager reports a new id, and
 * SaveNowMissionData writes it back; saves also run on a countdown in Update, on application pause
 * and on quit. Init must run first: it creates the collections and subscribes to AddThoughtRecord,
 * which appends records not already held. DeleteTaskPlayerprefabs removes every key of a level and
 * clears the loaded state.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using com.ootii.Messages;

public class TaskDataManaer : MSingleton<TaskDataManaer>
{
    /// <summary>
    /// Serializable twin of records, written under Player_records_. The event handler adds to both
    /// lists together.
    /// </summary>
    List<RecordItemToJson> recordsForJson;

    public Dictionary<string, int> nowStepDic { get; private set; }//任务步骤
    public Dictionary<string, int> nowAIStepDic { get; private set; }//Ai跑imagine节点状态
    public Dictionary<string, V3PosInfo> nowAIPosStepDic { get; private set; }//Ai记录的坐标状态
    public Dictionary<string, int> taskTipLanDic { get; private set; }//任务提示

    public List<int> taskFinishedList { get; private set; }//已完成的任务列表
    public List<TaskTriggerInfo> taskTriggeredList { get; private set; }//已触发过的列表

    public List<RecordItem> records { get; private set; }//记录的列表

    /// <summary>
    /// Loaded with the level but saved only by SaveNowGrad, not by SaveNowMissionData.
    /// </summary>
    public int nowGrad;//难度等级(故事和对唱)
    /// <summary>
    /// Id whose data is loaded; -1 means none, as set by UnloadNowMissionData.
    /// </summary>
    public int nowMissionID = -1;//当前关卡的Id

    /// <summary>
    /// Counts down in Update and is reset to autoSaveInterval on load and after each auto save.
    /// </summary>
    float autoSaveTimer = 0;
    public float autoSaveInterval = 240f;
    /// <summary>
    /// Stays true until LoadMissionData runs, so no auto save happens before a level is loaded.
    /// </summary>
    public bool autoSavePause = true;//自动存储计时器暂停

    public override void Init()
    {
        base.Init();
        nowStepDic = new Dictionary<string, int>();
        taskTipLanDic = new Dictionary<string, int>();
        nowAIStepDic = new Dictionary<string, int>();
        nowAIPosStepDic = new Dictionary<string, V3PosInfo>();
        taskFinishedList = new List<int>();
        taskTriggeredList = new List<TaskTriggerInfo>();
        records = new List<RecordItem>();
        recordsForJson = new List<RecordItemToJson>();

        // A record counts as a duplicate when both charactID and languageID match one already
        // held. A new record gets an index equal to the count before adding, so indices run 0, 1,
        // 2 in arrival order. UpdateRecords fires even for a duplicate.
        EventDispatcher.Add<RecordItem>(Events.GameEvent.AddThoughtRecord, (record) =>
        {
            if (!CheckContainRecord(record.info.charactID,record.info.languageID))
            {
                record.info.index = records.Count;
                records.Add(record);
                recordsForJson.Add(record.info);
            }
            EventDispatcher.Trigger(Events.UIEvent.UpdateRecords);

        });


    }

    public void LoadMissionData()
    {
        int id = MissionManager.Ins.NowMissionID;
        // Skips a reload of the same level and an id of -1, so a second call keeps in-memory
        // progress.
        if (id == nowMissionID || id == -1)
        {
            return;
        }
        // Clears old data first, so nothing from the previous level survives in a collection whose
        // key is missing for this one.
        UnloadNowMissionData();
        nowMissionID = id;

        autoSaveTimer = autoSaveInterval;
        autoSavePause = false;

        string missionid = id.ToString();
        // Keys join a prefix and the id, some with an underscore and some without: mission 3 reads
        // Player_task_grad3 and Player_records_3. Load, the save methods and
        // DeleteTaskPlayerprefabs must all use identical strings.
        nowGrad = PlayerPrefs.GetInt("Player_task_grad"+ missionid, 0);
        records = new List<RecordItem>();

        var dataStr = PlayerPrefs.GetString("Player_records_" + missionid, string.Empty);
        // An empty string or '{}' counts as no data and leaves the freshly cleared collection in
        // place.
        if (!string.IsNullOrEmpty(dataStr) && dataStr != "{}")
        {
            // The stored list replaces recordsForJson whole, while records gets a RecordItem only
            // for the first entry of each charactID and languageID pair.
            recordsForJson = JsonMapper.ToObject<List<RecordItemToJson>>(dataStr);
            for (int i = 0; i < recordsForJson.Count; i++)
            {
                RecordItemToJson recordForJson = recordsForJson[i];
                if (!CheckContainRecord(recordForJson.charactID, recordForJson.languageID))
                {
                    RecordItem item = new RecordItem();
                    item.info = recordForJson;
                    records.Add(item);
                }
                
            }
        }

        dataStr = PlayerPrefs.GetString("Player_task_finished" + missionid, string.Empty);
        if (!string.IsNullOrEmpty(dataStr) && dataStr != "{}")
        {
            taskFinishedList = JsonMapper.ToObject<List<int>>(dataStr);
        }

        dataStr = PlayerPrefs.GetString("Player_task_triggedd" + missionid, string.Empty);
        if (!string.IsNullOrEmpty(dataStr) && dataStr != "{}")
        {
            taskTriggeredList = JsonMapper.ToObject<List<TaskTriggerInfo>>(dataStr);
        }

        dataStr = PlayerPrefs.GetString("Player_task_base" + missionid, string.Empty);
        if (!string.IsNullOrEmpty(dataStr) && dataStr != "{}")
        {
            nowStepDic = JsonMapper.ToObject<Dictionary<string, int>>(dataStr);
        }
       
        dataStr = PlayerPrefs.GetString("Player_task_tip" + missionid, string.Empty);
        if (!string.IsNullOrEmpty(dataStr) && dataStr != "{}")
        {
            taskTipLanDic= JsonMapper.ToObject<Dictionary<string, int>>(dataStr);
        }

        // Runs after the saved tips load, so a saved tip wins and only tasks without one get their
        // first tip. Only Dialog, Transmit and RecordAppear tasks whose FirstTipLanID is not -1
        // qualify.
        if (MissionManager.Ins.mTaskData != null)//设置新增任务提示
        {
            for (int i = 0; i < MissionManager.Ins.mTaskData.param.Count; i++)
            {
                TaskData.Param param = MissionManager.Ins.mTaskData.param[i];
                if (param.type == (int)TaskType.Dialog || param.type == (int)TaskType.Transmit
                    || param.type == (int)TaskType.RecordAppear)
                {
                    if (param.FirstTipLanID != -1 && !taskTipLanDic.ContainsKey(param.id.ToString()))
                    {
                        taskTipLanDic.Add(param.id.ToString(), param.FirstTipLanID);
                    }
                }
            }
        }

        dataStr = PlayerPrefs.GetString("Player_task_ai" + missionid, string.Empty);
        if (!string.IsNullOrEmpty(dataStr) && dataStr != "{}")
        {
            nowAIStepDic = JsonMapper.ToObject<Dictionary<string, int>>(dataStr);
        }

        dataStr = PlayerPrefs.GetString("Player_task_aipos" + missionid, string.Empty);
        if (!string.IsNullOrEmpty(dataStr) && dataStr != "{}")
        {
            nowAIPosStepDic = JsonMapper.ToObject<Dictionary<string, V3PosInfo>>(dataStr);
        }
        Debug.Log("关卡数据加载完毕");
    }

    public void SaveNowMissionData()
    {
        // The id comes from MissionManager. Data still held from another level (the cached field)
        // is not saved under it, as between a level switch and its LoadMissionData.
        int nowMissionID = MissionManager.Ins.NowMissionID;
        if (nowMissionID == -1 || this.nowMissionID != -1 && this.nowMissionID != nowMissionID)
        {
            return;
        }

        string missionid = nowMissionID.ToString();
        string key = "Player_records_"+missionid;
        string datastr = string.Empty;
        // Each collection is written only when it has entries, so emptying one leaves the value
        // saved earlier under its key untouched.
        if (recordsForJson != null && recordsForJson.Count > 0)//保存记录列表
        {
            datastr = JsonMapper.ToJson(recordsForJson);
            PlayerPrefs.SetString(key, datastr);
        }

        SaveTaskFinishData();//保存完成任务
        SaveTaskTriggerData();//保存触发的任务

        if (nowAIPosStepDic != null && nowAIPosStepDic.Count>0)
        {
            datastr = JsonMapper.ToJson(nowAIPosStepDic);
            key = "Player_task_aipos" + missionid;
            PlayerPrefs.SetString(key, datastr);
        }

        if (nowAIStepDic != null && nowAIStepDic.Count > 0)
        {
            datastr = JsonMapper.ToJson(nowAIStepDic);
            key = "Player_task_ai" + missionid;
            PlayerPrefs.SetString(key, datastr);
        }

        if (taskTipLanDic != null && taskTipLanDic.Count>0)
        {
            datastr = JsonMapper.ToJson(taskTipLanDic);
            key = "Player_task_tip" + missionid;
            PlayerPrefs.SetString(key, datastr);
        }
        SaveTaskData();//保存任务数据
        // Also passes the id to PlayerDataManager, whichever collections were written.
        PlayerDataManager.Ins.SaveNowPlayLv(nowMissionID);
        Debug.Log("关卡数据保存完毕");
    }

    /// <summary>
    /// Like the other partial saves, this reads the id from MissionManager without comparing it to
    /// the loaded nowMissionID, and writes only a non-empty dictionary.
    /// </summary>
    public void SaveTaskData()//任务数据保存
    {
        if (MissionManager.Ins.NowMissionID == -1)
        {
            return;
        }
        string missionid = MissionManager.Ins.NowMissionID.ToString();
        if (nowStepDic != null && nowStepDic.Count>0)
        {
            string key = "Player_task_base" + missionid;
            string datastr = JsonMapper.ToJson(nowStepDic);
            PlayerPrefs.SetString(key, datastr);
        }
    }

    public void SaveTaskFinishData()
    {
        if (MissionManager.Ins.NowMissionID == -1)
        {
            return;
        }
        string missionid = MissionManager.Ins.NowMissionID.ToString();
        if (taskFinishedList != null && taskFinishedList.Count > 0)
        {
            string key = "Player_task_finished" + missionid;
            string datastr = JsonMapper.ToJson(taskFinishedList);
            PlayerPrefs.SetString(key, datastr);
            Debug.Log("任务完成数据存储:" + datastr);
        }
    }

    public void SaveTaskTriggerData()
    {
        if (MissionManager.Ins.NowMissionID == -1)
        {
            return;
        }
        string missionid = MissionManager.Ins.NowMissionID.ToString();
        if (taskTriggeredList != null && taskTriggeredList.Count > 0)
        {
            string key = "Player_task_triggedd" + missionid;
            string datastr = JsonMapper.ToJson(taskTriggeredList);
            PlayerPrefs.SetString(key, datastr);
            Debug.Log("任务触发数据存储:" + datastr);
        }
    }

    public void SaveNowGrad()
    {
        int nowMissionID = MissionManager.Ins.NowMissionID;
        if (nowMissionID == -1)
        {
            return;
        }

        string missionid = nowMissionID.ToString();
        string key = "Player_task_grad" + missionid;
        PlayerPrefs.SetInt(key, nowGrad);
    }

    /// <summary>
    /// Reads any level's stored grade, or 0 when none is saved; that level does not need to be
    /// loaded.
    /// </summary>
    public int GetMissionGrad(int missionID)
    {
        string missionid = missionID.ToString();
        string key = "Player_task_grad" + missionid;
        return PlayerPrefs.GetInt(key, 0);
    }

    /// <summary>
    /// Clears each collection in place and marks no level as loaded; PlayerPrefs is not touched.
    /// </summary>
    public void UnloadNowMissionData()
    {
        nowMissionID = -1;
        records.Clear();
        recordsForJson.Clear();
        nowAIPosStepDic.Clear();
        nowAIStepDic.Clear();
        nowStepDic.Clear();
        taskTipLanDic.Clear();
        taskFinishedList.Clear();
        taskTriggeredList.Clear();
    }

    /// <summary>
    /// Saves before clearing because SaveNowMissionData writes only what is still in memory.
    /// </summary>
    public void SaveAndUnloadMissionData()
    {
        SaveNowMissionData();
        UnloadNowMissionData();
    }


    #region 任务触发和完成
    public void UpdateFinishedTask(int id)
    {
        // An id already present is ignored, so the list holds each finished id once.
        if (!taskFinishedList.Contains(id))
        {
            taskFinishedList.Add(id);
        }
    }
    /// <summary>
    /// 记录触发过的任务
    /// </summary>
    /// <param name="id"></param>
    public void UpdateTriggerTask(int id,bool isNew=true)
    {
        // Scans the whole list, so if an id appeared twice, the last match is the one updated.
        // Otherwise a new entry is appended with the given isNew.
        TaskTriggerInfo taskTrigger = null;
        int index = 0;
        for (int i = 0; i < taskTriggeredList.Count; i++)
        {
            if (taskTriggeredList[i].taskID == id)
            {
                index = i;
                taskTrigger = taskTriggeredList[i];
            }
        }
        if (taskTrigger == null)
        {
            taskTrigger = new TaskTriggerInfo();
            taskTrigger.taskID = id;
            taskTrigger.isNew = isNew;
            taskTriggeredList.Add(taskTrigger);
        }
        else
        {
            taskTriggeredList[index].isNew = isNew;
        }
    }

    /// <summary>
    /// Keeps trigger order; a task counts as finished when its id is in taskFinishedList.
    /// </summary>
    public List<TaskTriggerInfo> GetTasksTriggerButNotFinish()
    {
        List<TaskTriggerInfo> taskTriggerButNotFinish = new List<TaskTriggerInfo>();
        for (int i = 0; i < taskTriggeredList.Count; i++)
        {
            if (!taskFinishedList.Contains(taskTriggeredList[i].taskID))
            {
                taskTriggerButNotFinish.Add(taskTriggeredList[i]);
            }
        }
        return taskTriggerButNotFinish;
    }

    public bool CheckIsTaskTrigged(int id)
    {
        TaskTriggerInfo taskTrigger = taskTriggeredList.Find((obj) =>
        {
            return obj.taskID == id;
        });
        if (taskTrigger!=null)
        {
            return true;
        }
        return false;
    }

    #endregion

    #region 任务步骤完成更改
    /// <summary>
    /// Ids are stored as their decimal string, the key form every dictionary here uses; one key
    /// serves both add and overwrite.
    /// </summary>
    public void UpdateAIStep(int id,int step)
    {
        string key = id.ToString();
        if (nowAIStepDic.ContainsKey(key))
        {
            nowAIStepDic[key] = step;
        }
        else
        {
            nowAIStepDic.Add(key, step);
        }
    }

    /// <summary>
    /// An existing entry is updated in place; a new one stores each coordinate as text through
    /// float.ToString.
    /// </summary>
    public void UpdateAIPosStep(int id, Vector3 pos)
    {
        string key = id.ToString();
        if (nowAIPosStepDic.ContainsKey(key))
        {
            nowAIPosStepDic[key].UpdatePos(pos);
        }
        else
        {
            V3PosInfo v3pos = new V3PosInfo();
            v3pos.x = pos.x.ToString();
            v3pos.y = pos.y.ToString();
            v3pos.z = pos.z.ToString();
            nowAIPosStepDic.Add(key, v3pos);
        }
    }

    public void UpdateStep(int id, int step)
    {
        string key = id.ToString();
        if (nowStepDic.ContainsKey(key))
        {
            nowStepDic[key] = step;
        }
        else
        {
            nowStepDic.Add(key, step);
        }
    }

    /// <summary>
    /// Fires NewTaskTip with the task id after every set, even when the tip is unchanged.
    /// </summary>
    public void UpdateTipLan(int id,int lanId)
    {
        string key = id.ToString();
        if (taskTipLanDic.ContainsKey(key))
        {
            taskTipLanDic[key] = lanId;
        }
        else
        {
            taskTipLanDic.Add(key, lanId);
        }
        EventDispatcher.Trigger(Events.UIEvent.NewTaskTip, id);
    }

    /// <summary>
    /// Returns the localized text for the stored tip id, or an empty string for a task without one.
    /// </summary>
    public string GetTaskTip(int id)
    {
        string key = id.ToString();
        if (taskTipLanDic.ContainsKey(key))
        {
            int lanId = taskTipLanDic[key];
            return LanguageManger.Ins.GetText(lanId);
        }
        return string.Empty;
    }

    #endregion

    #region 任务数据
  /// <summary>
  /// 删掉关卡中的存档
  /// </summary>
  /// <param name="missionid"></param>
    public void DeleteTaskPlayerprefabs(int missionid)
    {
        // Removes the same eight keys that LoadMissionData reads, then flushes PlayerPrefs to disk
        // with Save.
        string key = missionid.ToString();

        string pKey = "Player_task_grad" + key;
        PlayerPrefs.DeleteKey(pKey);

        pKey = "Player_records_" + key;
        PlayerPrefs.DeleteKey(pKey);

        pKey = "Player_task_finished" + key;
        PlayerPrefs.DeleteKey(pKey);

        pKey = "Player_task_triggedd" + key;
        PlayerPrefs.DeleteKey(pKey);

        pKey = "Player_task_base" + key;
        PlayerPrefs.DeleteKey(pKey);

        pKey = "Player_task_tip" + key;
        PlayerPrefs.DeleteKey(pKey);

        pKey = "Player_task_ai" + key;
        PlayerPrefs.DeleteKey(pKey);

         pKey = "Player_task_aipos" + key;
        PlayerPrefs.DeleteKey(pKey);

        PlayerPrefs.Save();

        // Then clears the loaded data of whatever level is loaded, even when missionid names
        // another one.
        UnloadNowMissionData();
    }

    #endregion


    #region 记录和guid

    /// <summary>
    /// Linear scan in which a match needs both ids equal; null or empty records gives false.
    /// </summary>
    public bool CheckContainRecord(int charctId,int languangeId)
    {
        if (records == null || records.Count<1)
        {
            return false;
        }
        for (int i = 0; i < records.Count; i++)
        {
            if (records[i].info.charactID== charctId && records[i].info.languageID==languangeId)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckHasNewRecord()
    {
        if (records == null || records.Count<1)
        {
            return false;
        }
        for (int i = 0; i < records.Count; i++)
        {
            if (records[i].info.isNew)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts records whose isNew is set; CheckHasNewRecord answers the yes-or-no form and stops at
    /// the first.
    /// </summary>
    public int CheckNewRecordNums()
    {
        if (records == null || records.Count < 1)
        {
            return 0;
        }
        int nums = 0;
        for (int i = 0; i < records.Count; i++)
        {
            if (records[i].info.isNew)
            {
                nums+=1;
            }
        }
        return nums;
    }

    #endregion


    #region 自动保存
    /// <summary>
    /// Unity calls this with true on pause and false on resume, so a save runs both times, guarded
    /// as in SaveNowMissionData.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        SaveNowMissionData();
    }

    private void OnApplicationQuit()
    {
        SaveNowMissionData();
    }

    void Update()
    {
        // An interval of zero or less turns auto save off. With 240, a save runs once frame times
        // since load or the last save add up to 240 seconds, and then the count starts over.
        if (!autoSavePause && autoSaveInterval > 0)
        {
            autoSaveTimer -= Time.deltaTime;
            if (autoSaveTimer<=0)
            {
                autoSaveTimer = autoSaveInterval;
                SaveNowMissionData();
            }
        }
    }
    #endregion
}

/// <summary>
/// Serialized through LitJson under Player_task_triggedd; isNew is set by UpdateTriggerTask.
/// </summary>
public class TaskTriggerInfo
{
    public int taskID;
    public bool isNew;
}

//人物监控Ai坐标
public class V3PosInfo
{
    /// <summary>
    /// Coordinates are kept as strings. GetV3Pos parses them back with float.Parse, and a value
    /// that fails to parse throws.
    /// </summary>
    public string x;
    public string y;
    public string z;

    public void UpdatePos(Vector3 pos)
    {
        x = pos.x.ToString();
        y = pos.y.ToString();
        z = pos.z.ToString();
    }

    public Vector3 GetV3Pos()
    {
        return new Vector3(float.Parse(x), float.Parse(y), float.Parse(z));
    }
}

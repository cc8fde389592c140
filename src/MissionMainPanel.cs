/*
 * Drives the mission screen's HUD: a happiness bar with three star toggles, a row of task buttons,
 * animated cards that announce newly triggered tasks, a record-unread badge and a thief countdown.
 * OnCreat caches child widgets by path and subscribes handlers to EventDispatcher events, which
 * OnDestroy removes. Task triggers flow through TriggerTaskWithoutAnim into StartTriggerAnim. Task
 * completions flow through TaskFinish into the AddHappinessValue overloads, which fly a star to
 * the bar and only add the value when it lands. nowTaskIds, taskBtnNewDic and taskTipObjDic track
 * the current mission's buttons, and ResetUI clears them when Open sees a new mission or is told
 * to reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides OnCreat, Open, Release and OnEventListener from BaseUIPanel; every cached widget is
/// assigned in OnCreat, so the other methods rely on it having run first.
/// </summary>
public class MissionMainPanel : BaseUIPanel
{
    GameObject m_btnData;
    GameObject m_btnNext;
    GameObject m_btnSetting;
    GameObject m_btnTaskBranch;
    GameObject m_btnTaskMain;
    GameObject m_btnTaskThief;
    Image m_imgBranchIcon;
    Image m_imgMainBtnIcon;
    Image m_imgMainIcon;
    Image m_imgThiefBtnIcon;
    Image m_imgThiefIcon;
    Image m_imgThifeTimeIcon;
    Image m_imgTip;
    Slider m_sliderProgress;
    Text m_text_happiness;
    Text m_textBranchInfo;
    Text m_textMainInfo;
    Text m_textRecordTip;
    Text m_textThiefInfo;
    Text m_textThifeProgress;
    Toggle m_toggle_star1;
    Toggle m_toggle_star2;
    Toggle m_toggle_star3;

    /// <summary>
    /// Cards that announce a newly triggered task, one per task kind; StartTriggerAnim picks a card
    /// together with its Animator, icon and info text by the task's type.
    /// </summary>
    Transform newPartsRoot;
    GameObject newPartMain;
    Animator newPartMainAnim;
    GameObject newPartThief;
    Animator newPartThiefAnim;
    GameObject newPartBranch;
    Animator newPartBranchAnim;
    /// <summary>
    /// Parent for the card copy that flies from the announcement card into the task button row.
    /// </summary>
    Transform animRoot;
    Transform taskBTnRoot;
    /// <summary>
    /// Template star that AddHappinessValue clones for each reward; starPosFix turns a task
    /// button's world position into an anchored start position, and starFinalPosRect is the
    /// invisible copy of the bar icon that stars fly to.
    /// </summary>
    RectTransform starParticleRect;
    GameObject starParticleFX;
    GameObject addTextFX;
    RectTransform starPosFix;
    RectTransform starFinalPosRect;
    /// <summary>
    /// Mission the UI was last reset for; Open compares it with MissionManager's current mission to
    /// decide on a reset.
    /// </summary>
    int nowMissionId;
    /// <summary>
    /// Shown happiness, kept within 0..100; it changes only when a star lands or in
    /// RecoverMissionUIByData, so it can lag behind the saved grade.
    /// </summary>
    int nowHappinessValue;
    bool isMainUnlocked;
    /// <summary>
    /// Ids already passed to TriggerTaskWithoutAnim in this mission; a repeated trigger returns
    /// null and adds no second button.
    /// </summary>
    public List<int> nowTaskIds;
    public Dictionary<int, GameObject> taskTipObjDic;
    /// <summary>
    /// Keyed by a button's name, which is the task id as text; SetTaskBtnState writes the
    /// new-marker back to TaskDataManaer only for names found here.
    /// </summary>
    Dictionary<string, bool> taskBtnNewDic;
    /// <summary>
    /// Count of rate-us prompts opened in this mission; ResetUI sets it back to 0.
    /// </summary>
    public int showRateUsNum;
    /// <summary>
    /// Set once happiness reaches 60, so the LockPanel and story output in AddHappinessValue happen
    /// once per mission.
    /// </summary>
    bool showedNext;
    GameObject thiefTips;
    GameObject thiefTime;
    Text thiefTimeText;

    public override void OnCreat()
    {
        base.OnCreat();

        // Widgets are found by path under this panel, the three cards, next button, badge and
        // thief widgets are hidden, then click and event handlers are registered and the task
        // collections created.
        m_btnData = GetGameObject("BtnData");
        m_btnNext = GetGameObject("BtnNext");
        m_btnSetting = GetGameObject("BtnSetting");
        m_btnTaskBranch = GetGameObject("Group/BtnTaskBranch");
        m_btnTaskMain = GetGameObject("Group/BtnTaskMain");
        m_btnTaskThief = GetGameObject("Group/BtnTaskThief");

        m_imgBranchIcon = GetComponent<Image>("TriggerParts/PartBranch/TaskTrigger/Bg/BG/ImageBranchIcon");
        m_imgMainBtnIcon = GetComponent<Image>("Group/BtnTaskMain/ImageMainBtnIcon ");
        m_imgMainIcon = GetComponent<Image>("TriggerParts/PartMain/TaskTrigger/Bg/BG/ImageMainIcon");
        m_imgThiefBtnIcon = GetComponent<Image>("Group/BtnTaskThief/ImageThiefBtnIcon ");
        m_imgThiefIcon = GetComponent<Image>("TriggerParts/PartThief/TaskTrigger/Bg/BG/ImageThiefIcon");
        m_imgThifeTimeIcon = GetComponent<Image>("FindThiefTime/ImageThifeTimeIcon");
        m_imgTip = GetComponent<Image>("BtnData/ImageTip");

        m_sliderProgress = GetComponent<Slider>("bg_progress/SliderProgress");
        m_text_happiness = GetComponent<Text>("bg_progress/Text_happiness");
        m_textBranchInfo = GetComponent<Text>("TriggerParts/PartBranch/TaskTrigger/Bg/BG/TextBranchInfo");
        m_textMainInfo = GetComponent<Text>("TriggerParts/PartMain/TaskTrigger/Bg/BG/TextMainInfo");
        m_textRecordTip = GetComponent<Text>("BtnData/TextRecordTip");
        m_textThiefInfo = GetComponent<Text>("TriggerParts/PartThief/TaskTrigger/Bg/BG/TextThiefInfo");
        m_textThifeProgress = GetComponent<Text>("Group/BtnTaskThief/TextThifeProgress");
          // Thief progress starts at zero of nine; ThiefUpdateTask later rewrites it in the same
          // count/9 form.
          m_textThifeProgress.text = "0/9";
        m_toggle_star1 = GetComponent<Toggle>("bg_progress/Toggle_star1");
        m_toggle_star2 = GetComponent<Toggle>("bg_progress/Toggle_star2");
        m_toggle_star3 = GetComponent<Toggle>("bg_progress/Toggle_star3");

        taskBTnRoot = transform.Find("Group");
        newPartsRoot = transform.Find("TriggerParts");
        animRoot = newPartsRoot.transform.Find("AnimRoot");
        newPartMain = newPartsRoot.Find("PartMain").gameObject;
        newPartMainAnim = newPartMain.GetComponentInChildren<Animator>();
        newPartMain.SetActive(false);
        newPartThief = newPartsRoot.Find("PartThief").gameObject;
        newPartThiefAnim = newPartThief.GetComponentInChildren<Animator>();
        newPartThief.SetActive(false);
        newPartBranch = newPartsRoot.Find("PartBranch").gameObject;
        newPartBranchAnim = newPartBranch.GetComponentInChildren<Animator>();
        newPartBranch.SetActive(false);

        m_btnNext.SetActive(false);
        m_imgTip.gameObject.SetActive(false);

        starParticleRect = transform.Find("Star").GetComponent<RectTransform>();
        starPosFix = transform.Find("StarPosFix").GetComponent<RectTransform>();
        Transform imgHappinessTr = transform.Find("bg_progress/pic");
        addTextFX = transform.Find("bg_progress/Text_addHappyFx").gameObject;
        starParticleFX = imgHappinessTr.Find("happiness_FX").gameObject;

        // Clones the bar icon under the panel root and hides its Image, giving stars a target in
        // the same parent as the Star template, placed over the icon by world position.
        starFinalPosRect = GameObject.Instantiate(imgHappinessTr.gameObject, transform).GetComponent<RectTransform>();
        starFinalPosRect.GetComponent<Image>().enabled = false;
        starFinalPosRect.transform.position = imgHappinessTr.position;

        thiefTips = transform.Find("ThiefTip").gameObject;
        thiefTime = transform.Find("FindThiefTime").gameObject;
        thiefTimeText = thiefTime.transform.Find("Time").GetComponent<Text>();
        // The thief button goes to OnEventListener, while the main button and branch clones use
        // OnTaskBtnClick.
        UIEventListener.Get(m_btnTaskThief).onClick += OnEventListener;
        thiefTips.SetActive(false);
        thiefTime.SetActive(false);

        UIEventListener.Get(m_btnData).onClick += OnEventListener;
        UIEventListener.Get(m_btnNext).onClick += OnEventListener;
        UIEventListener.Get(m_btnSetting).onClick += OnEventListener;
        UIEventListener.Get(m_btnTaskMain).onClick += OnTaskBtnClick;

        EventDispatcher.Add<int, GameObject>(Events.GameEvent.AddHappinessValueWithObj, AddHappinessValue);
        EventDispatcher.Add<int, GameObject>(Events.GameEvent.TaskFinishWithMainCharacter, TaskFinish);
        EventDispatcher.Add<int>(Events.GameEvent.TaskFinish, TaskFinish);
        EventDispatcher.Add<int>(Events.GameEvent.TriggerTask, TriggerTask);
        EventDispatcher.Add<RecordItem>(Events.GameEvent.AddThoughtRecord, CheckRecordTipShow);
        EventDispatcher.Add(Events.UIEvent.CheckRecordsTip, CheckRecordTipShow);
        EventDispatcher.Add<int>(Events.UIEvent.ShowThiefTip, ShowThiefTip);
        EventDispatcher.Add<int>(Events.UIEvent.UpdateThieftask, ThiefUpdateTask);
        EventDispatcher.Add(Events.UIEvent.ThiefTaskFinish, ThieftaskFinish);
        EventDispatcher.Add(Events.UIEvent.NewbieGuideFinish, CheckShowBtns);
        EventDispatcher.Add<int>(Events.UIEvent.NewTaskTip, NewTaskTip);
        EventDispatcher.Add(Events.GameEvent.RecoverMissionUIByData, RecoverMissionUIByData);

        nowTaskIds = new List<int>();
        taskBtnNewDic = new Dictionary<string, bool>();
        taskTipObjDic = new Dictionary<int, GameObject>();
    }
    /// <summary>
    /// Removes each handler added in OnCreat with the same signature, so the dispatcher keeps no
    /// delegates to this destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.Remove<int, GameObject>(Events.GameEvent.AddHappinessValueWithObj, AddHappinessValue);
        EventDispatcher.Remove<int, GameObject>(Events.GameEvent.TaskFinishWithMainCharacter,TaskFinish);
        EventDispatcher.Remove<int>(Events.GameEvent.TaskFinish, TaskFinish);
        EventDispatcher.Remove<int>(Events.GameEvent.TriggerTask, TriggerTask);
        EventDispatcher.Remove<RecordItem>(Events.GameEvent.AddThoughtRecord, CheckRecordTipShow);
        EventDispatcher.Remove(Events.UIEvent.CheckRecordsTip, CheckRecordTipShow);
        EventDispatcher.Remove<int>(Events.UIEvent.ShowThiefTip, ShowThiefTip);
        EventDispatcher.Remove<int>(Events.UIEvent.UpdateThieftask, ThiefUpdateTask);
        EventDispatcher.Remove(Events.UIEvent.ThiefTaskFinish, ThieftaskFinish);
        EventDispatcher.Remove(Events.UIEvent.NewbieGuideFinish, CheckShowBtns);
        EventDispatcher.Remove<int>(Events.UIEvent.NewTaskTip, NewTaskTip);
        EventDispatcher.Remove(Events.GameEvent.RecoverMissionUIByData, RecoverMissionUIByData);
    }
    public override void Open(params object[] objs)
    {
        // A first argument, when given, must be a bool and decides the reset; without arguments
        // the UI resets only when the current mission differs from the stored one. Example: on the
        // first Open nowMissionId is 0, so a current mission of 3 resets the UI and stores 3.
        base.Open();
        bool isResetUI = false;
        if (objs != null && objs.Length > 0)
        {
            isResetUI = (bool)objs[0];
        }
        else if (nowMissionId != MissionManager.Ins.NowMissionID)
        {
            isResetUI = true;
        }
        if (isResetUI)
        {
            ResetUI();
            nowMissionId = MissionManager.Ins.NowMissionID;
        }
        // Badge and button visibility are refreshed on every open, whether or not a reset
        // happened.
        CheckRecordTipShow();
        CheckShowBtns();
    }
    void RecoverMissionUIByData()
    {
        // Rebuilds the bar from the saved grade without a star flight: clamped to 0..100, the
        // slider is set directly and stars follow it; 60 or more marks the next button as already
        // shown.
        nowHappinessValue = TaskDataManaer.Ins.nowGrad;
        nowHappinessValue = Mathf.Clamp(nowHappinessValue, 0, 100);
        m_text_happiness.text = nowHappinessValue.ToString();
        m_sliderProgress.value = nowHappinessValue / 100.0f;
        RefershToogle();
        if (nowHappinessValue >= 60)
        {
            showedNext = true;
            m_btnNext.SetActive(true);
        }

        // Each triggered but unfinished task gets its button back; taskBtnNewDic is seeded with
        // the saved flag first, so ShowTaskBtnInRoot keeps it and SetTaskBtnState writes it back.
        List<TaskTriggerInfo> tasks = TaskDataManaer.Ins.GetTasksTriggerButNotFinish();
        if (tasks.Count == 0)
        {
            return;
        }
        for (int i = 0; i < tasks.Count; i++)
        {
            TaskTriggerInfo item = tasks[i];
            string id = item.taskID.ToString();
            if (!taskBtnNewDic.ContainsKey(id))
            {
                taskBtnNewDic.Add(id, item.isNew);
            }
            // needUpdate is false because the trigger is already saved, so TaskDataManaer is not
            // told again.
            TriggerTaskWithoutAnim(item.taskID, false);
            SetTaskBtnState(taskTipObjDic[item.taskID], item.isNew);
        }
    }
    void CheckShowBtns()
    {
        // The task row, record button and setting button are hidden while the mission id is 0 or
        // the player is a newbie, and shown otherwise; this also runs when the newbie guide
        // finishes.
        if(MissionManager.Ins.NowMissionID == 0 || PlayerDataManager.Ins.isNewbie)
        {
            taskBTnRoot.gameObject.SetActive(false);
            m_btnData.gameObject.SetActive(false);
            m_btnSetting.gameObject.SetActive(false);
        }
        else
        {
            taskBTnRoot.gameObject.SetActive(true);
            m_btnData.gameObject.SetActive(true);
            if (!PlayerDataManager.Ins.isNewbie)
            {
                m_btnSetting.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 检查记录未读
    /// </summary>
    void CheckRecordTipShow()
    {
        int newNums = TaskDataManaer.Ins.CheckNewRecordNums();
        // The badge shows the unread record count and is hidden when the count is 0 or less.
        if (newNums > 0)
        {
            m_imgTip.gameObject.SetActive(true);
            m_textRecordTip.text = newNums.ToString();
            m_textRecordTip.gameObject.SetActive(true);
        }
        else
        {
            m_imgTip.gameObject.SetActive(false);
            m_textRecordTip.gameObject.SetActive(false);
        }
    }
    void CheckRecordTipShow(RecordItem item)
    {
        // Matches the AddThoughtRecord event signature; the item is ignored and the count
        // recomputed.
        CheckRecordTipShow();
    }
    void NewTaskTip(int id)
    {
        string start = id.ToString();
        // Finds the task button named with the id's text and turns its new-marker on; only the
        // first match changes, and an id without a button does nothing.
        for (int i = 0; i < taskBTnRoot.childCount; i++)
        {
            GameObject obj = taskBTnRoot.GetChild(i).gameObject;
            if (obj.name == start)
            {
                SetTaskBtnState(obj, true);
                break;
            }
        }
    }
    /// <summary>
    /// 重置UI
    /// </summary>
    void ResetUI()
    {
        // Clears task tracking and hides every child of the task row, then resets the bar, stars,
        // next button, rate-us count, badge and thief timer.
        nowTaskIds.Clear();
        taskBtnNewDic.Clear();
        taskTipObjDic.Clear();
        for (int i = 0; i < taskBTnRoot.childCount; i++)
        {
            taskBTnRoot.GetChild(i).gameObject.SetActive(false);
        }
        nowHappinessValue = 0;
        m_sliderProgress.value = 0;
        m_text_happiness.text = "0";
        m_toggle_star1.isOn = false;
        m_toggle_star2.isOn = false;
        m_toggle_star3.isOn = false;
        m_btnNext.gameObject.SetActive(false);
        showRateUsNum = 0;
        showedNext = false;
        m_imgTip.gameObject.SetActive(false);
        m_textRecordTip.gameObject.SetActive(false);
        thiefTime.SetActive(false);
        // A trigger card cut off by closing the panel mid-animation would otherwise stay shown.
        newPartMain.SetActive(false);
        newPartBranch.SetActive(false);
        newPartThief.SetActive(false);
        // playaudio is false, so the thief progress returns to 0/9 without the accept sound.
        ThiefUpdateTask(0,false);
    }
    /// <summary>
    /// 设置任务按钮状态
    /// </summary>
    void SetTaskBtnState(GameObject taskBtn, bool isNew)
    {
        // The button must have a child named newImage. Saving the flag parses the button's name as
        // an int and happens only for names registered in taskBtnNewDic; other buttons change only
        // on screen.
        var tip = taskBtn.transform.Find("newImage").gameObject;
        tip.SetActive(isNew);
        if (taskBtnNewDic.ContainsKey(taskBtn.name))
        {
            taskBtnNewDic[taskBtn.name] = isNew;
            int taskid = int.Parse(taskBtn.name);
            TaskDataManaer.Ins.UpdateTriggerTask(taskid, isNew);
        }
    }
    protected override void Release()
    {
        base.Release();
    }
    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnData)
        {
            // The record button does nothing for newbies; the next button opens settlement with
            // the shown happiness unless it is already open.
            if (PlayerDataManager.Ins.isNewbie)
                return;
            UIManager.Ins.Open(PanelName.RecordPanel);
        }
        else if (obj == m_btnNext)
        {
            if (!UIManager.Ins.IsPanelOpen(PanelName.SettlementPanel))
            {
                UIManager.Ins.Open(PanelName.SettlementPanel, nowHappinessValue);
            }
        }
        else if (obj == m_btnSetting)
        {
            UIManager.Ins.Open(PanelName.SettingPanel);
        }
        else if (obj == m_btnTaskThief)
        {
            int taskid = int.Parse(obj.name);
            // The detail appends the current cat count, so 4 cats gives " (4/9)"; the button's
            // new-marker is cleared after the details open.
            string detail = " ("+StoryManager.Ins.thiefGame.GetCatCount()+"/9)";
            UIManager.Ins.Open(PanelName.TaskDetailPanel, 18, detail);
            SetTaskBtnState(obj, false);
        }
    }
    void OnTaskBtnClick(GameObject go)
    {
        // Button names are task ids, set in ShowTaskBtnInRoot, so the name is parsed to open that
        // task's details; opening clears the new-marker.
        int taskid = int.Parse(go.name);
        UIManager.Ins.Open(PanelName.TaskDetailPanel, taskid);
        SetTaskBtnState(go, false);
    }
    /// <summary>
    /// 任务完成
    /// </summary>
    void TaskFinish(int taskid)
    {
        // Without a character, the reward star starts from the task button instead.
        TaskFinish(taskid, null);
    }
    void TaskFinish(int taskid, GameObject mainCharacter)
    {
        // A task already in taskFinishedList is ignored, so repeated finish events give no second
        // reward; finish data and grade are saved before any animation starts.
        if (!TaskDataManaer.Ins.taskFinishedList.Contains(taskid))
        {
            var taskData = MissionManager.Ins.mTaskData.param.Find(obj => { return obj.id == taskid; });
            TaskDataManaer.Ins.UpdateFinishedTask(taskid);
            TaskDataManaer.Ins.SaveTaskFinishData();
            TaskDataManaer.Ins.SaveTaskData();
            // The reward is added at once, with no clamp, to the saved grade or to the on-screen
            // value where that is higher (it holds the thief cats' rewards). The on-screen value is
            // only updated when a star lands, so the saved value may run ahead of it or go past 100.
            TaskDataManaer.Ins.nowGrad = Mathf.Max(TaskDataManaer.Ins.nowGrad, nowHappinessValue) + taskData.get;
            TaskDataManaer.Ins.SaveNowGrad();
            //---------调试日志---------
            Debug.Log("任务完成" + taskData.id + "--" + taskData.get); ;
            //---------调试日志---------
            if (mainCharacter != null && taskData.type != (int)TaskType.Dialog && taskData.type != (int)TaskType.Transmit && taskData.type != (int)TaskType.RecordAppear)
            {
                AddHappinessValue(taskData.get, mainCharacter);
            }
            else
            {
                // Transmit looks up its cloned branch button by id, RecordAppear uses the thief
                // button, and every other kind uses the main button.
                GameObject taskBtn = m_btnTaskMain;
                if (taskData.type == (int)TaskType.Transmit)
                {
                    for (int i = 0; i < taskBTnRoot.childCount; i++)
                    {
                        var childBtn = taskBTnRoot.GetChild(i).gameObject;
                        if (childBtn.name == taskData.id.ToString())
                        {
                            taskBtn = childBtn;
                            break;
                        }
                    }
                }
                else if(taskData.type == (int)TaskType.RecordAppear)
                {
                    taskBtn = m_btnTaskThief;
                }

                // The button shrinks to zero over 0.5s with a bounce; its position is read as the
                // star start only when this completes.
                var tween = taskBtn.transform.DOScale(Vector3.zero, 0.5f);
                tween.SetEase(Ease.InBounce);
                tween.onComplete = () =>
                {
                    // Moving starPosFix in world space makes its anchoredPosition the button's
                    // position in the panel root, where the star clones live.
                    starPosFix.transform.position = taskBtn.transform.position;
                    AddHappinessValue(taskData.get, starPosFix.anchoredPosition);
                    // Branch buttons are per-task clones and are destroyed; the shared main and
                    // thief buttons are hidden and set back to full scale for reuse.
                    if (taskData.type == (int)TaskType.Transmit)
                    {
                        Destroy(taskBtn);
                    }
                    else
                    {
                        taskBtn.SetActive(false);
                        taskBtn.transform.localScale = Vector3.one;
                    }
                };
            }
        }
    }
    /// <summary>
    /// 增加幸福值
    /// </summary>
    void AddHappinessValue(int add)
    {
        // Adds, clamps to 0..100 and tweens the slider over 0.7s; stars refresh only when the
        // tween ends, because RefershToogle reads the slider. Example: 55 + 10 gives 65, progress
        // 0.65, and star one lights at the end.
        nowHappinessValue += add;
        nowHappinessValue = Mathf.Clamp(nowHappinessValue, 0, 100);
        m_text_happiness.text = nowHappinessValue.ToString();
        float progress = nowHappinessValue / 100.0f;
        var sliderTween = m_sliderProgress.DOValue(progress, 0.7f);
        sliderTween.onComplete = RefershToogle;
        sliderTween.SetEase(Ease.Linear);
        // Mission 0 returns here, before prompts, the next button, settlement and the touch call.
        if (MissionManager.Ins.NowMissionID == 0)
            return;
        bool needShowRateUS = !PlayerDataManager.Ins.hasRateUs;
        // Branches are exclusive and checked in order. The first opens rate-us for any progress
        // from 0.3 to below 1 while none was shown and rating is still needed; otherwise 0.6 to
        // below 1 shows the next button, and exactly 1 opens settlement. Example: 0.65 with no
        // prompt yet opens the prompt only.
        if (progress >= 0.3 && progress < 1 && showRateUsNum == 0 && needShowRateUS)
        {
            showRateUsNum++;
            UIManager.Ins.Open(PanelName.RateUsPanel);
        }
        else if (progress >= 0.6 && progress < 1)
        {
            m_btnNext.gameObject.SetActive(true);
        }
        else if (progress >= 0.8 && progress < 1 && showRateUsNum < 2 && needShowRateUS)
        {
            showRateUsNum++;
            UIManager.Ins.Open(PanelName.RateUsPanel);
        }
        else if (progress == 1 && !UIManager.Ins.IsPanelOpen(PanelName.SettlementPanel))
        {
            UIManager.Ins.Open(PanelName.SettlementPanel, nowHappinessValue);
        }
        // Scene touch is only changed while this panel is on top.
        if(UIManager.Ins.IsTop(PanelName.MissionMainPanel))
            ScenesManager.Ins.OpenOrCloseTouch();
    }

    void AddHappinessValue(int add, GameObject worldobj)
    {
        // Converts the character's world position to screen pixels with the scene camera; that
        // point is then used as the star's anchored position.
        Vector2 screenPos = GameMainManager.Ins.mSceneMainCamera.WorldToScreenPoint(worldobj.transform.position);
        AddHappinessValue(add, screenPos);
    }
    void AddHappinessValue(int add, Vector2 anchorPos)
    {

        // The 60 threshold is checked against the value after this reward, before the star lands;
        // LockPanel opens at once and the story output waits for landing. Example: shown 50 plus
        // 15 gives 65, so willNext is set.
        bool willNext = false;
        if (nowHappinessValue + add >= 60 && !showedNext)
        {
            showedNext = true;
            willNext = true;
            UIManager.Ins.Open(PanelName.LockPanel);
        }
        // Each reward gets its own star clone, destroyed after its flight, so overlapping rewards
        // fly independently.
        GameObject particleFX = GameObject.Instantiate(starParticleRect.gameObject, starParticleRect.transform.parent);
        particleFX.SetActive(true);
        RectTransform starRect = particleFX.GetComponent<RectTransform>();
        starRect.anchoredPosition = anchorPos;
        // The anchored start is scaled per axis by UIClickEffectManager's rate before the path is
        // built.
        Vector2 scaledPos = starRect.anchoredPosition;
        scaledPos.x = scaledPos.x * UIClickEffectManager.Ins.rate.x;
        scaledPos.y = scaledPos.y * UIClickEffectManager.Ins.rate.y;
        starRect.anchoredPosition = scaledPos;
        Vector2 startPos = starRect.localPosition;
        Vector2 finalPos = starFinalPosRect.localPosition;
        // A random control point bends the path toward one of two sides. Example: start (200,100)
        // and target (0,300) give slices 200 and -200, so the first choice puts x between 20 and
        // 60 and y between 120 and 160.
        Vector2 middlePos = Vector2.zero;
        float xSlice = startPos.x - finalPos.x;
        float ySlice = startPos.y - finalPos.y;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            middlePos.x = UnityEngine.Random.Range(0.1f, 0.3f) * xSlice + finalPos.x;
            middlePos.y = UnityEngine.Random.Range(0.7f, 0.9f) * ySlice + finalPos.y;
        }
        else
        {
            middlePos.x = UnityEngine.Random.Range(0.7f, 0.9f) * xSlice + finalPos.x;
            middlePos.y = UnityEngine.Random.Range(0.1f, 0.3f) * ySlice + finalPos.y;
        }
        Vector3[] path = new Vector3[] { startPos, middlePos, finalPos };
        Debug.Log("startPos" + startPos);
        Debug.Log("middlePos" + middlePos);
        Debug.Log("finalPos" + finalPos);
        // Catmull-Rom path through start, control point and target, lasting 1 second.
        Tweener pathTween = starRect.DOLocalPath(path, 1, PathType.CatmullRom, PathMode.Full3D);
        AudioManager.Ins.PlaySound(AudioName.starFlow1);
        pathTween.onComplete = () =>
        {
            GameObject lightFx = GameObject.Instantiate(starParticleFX, starFinalPosRect.transform);
            lightFx.gameObject.SetActive(true);
            AudioManager.Ins.PlaySound(AudioName.starFlow2);
            // The value is added only on landing, which drives the slider, stars, prompts and
            // settlement.
            AddHappinessValue(add);
            GameObject.Destroy(particleFX);
            if (UIManager.Ins.IsTop(PanelName.MissionMainPanel))
                ScenesManager.Ins.OpenOrCloseTouch();
            //创建文本弹出效果
            GameObject textFX = GameObject.Instantiate(addTextFX, addTextFX.transform.parent);
            textFX.SetActive(true);
            // The pop-up text rises 15 units and fades to 0.3 alpha over 0.5s, then is destroyed.
            textFX.transform.DOLocalMoveY(textFX.transform.localPosition.y + 15, 0.5f);
            Text text = textFX.GetComponent<Text>();
            text.text = "+" + add;
            var fadeTween = text.DOFade(0.3f, 0.5f);
            fadeTween.SetEase(Ease.Linear);
            fadeTween.onComplete = () =>
            {
                Destroy(textFX);
            };
            // Story output runs only for the reward that crossed 60.
            if (willNext)
            {
                UIStoryManager.Ins.AddOutPut(1901, true);
            }
        };
    }
    private void Update()
    {
        // Runs the thief countdown every frame; once findTime is 0 or less it only keeps the timer
        // hidden.
        UpdateThiefTime();
    }
    void RefershToogle()
    {
        // Stars follow the slider's animated value, not nowHappinessValue: 0.8 lights stars one
        // and two, 1 lights all three.
        float progress = m_sliderProgress.value;
        m_toggle_star1.isOn = progress >= 0.6f;
        m_toggle_star2.isOn = progress >= 0.8f;
        m_toggle_star3.isOn = progress >= 1;
    }
    /// <summary>
    /// 触发任务（无动作）
    /// </summary>
    TaskData.Param TriggerTaskWithoutAnim(int taskId, bool needUpdate = true)
    {
        // The id is recorded before the task data lookup, so an unknown id is also never looked up
        // again.
        if (nowTaskIds.Contains(taskId))
        {
            return null;
        }
        nowTaskIds.Add(taskId);
        TaskData.Param taskData = MissionManager.Ins.mTaskData.param.Find(obj => { return obj.id == taskId; });
        // Wrong ids and type 3 tasks have no button, so TriggerTask gets null and starts no
        // animation.
        if (taskData == null || taskData.type == 3)
        {
            Debug.Log("错误的或者非正式的任务ID--" + taskId);
            return null;
        }
        ShowTaskBtnInRoot(taskData);
        // Restoring passes false because the trigger is already saved.
        if (needUpdate)
            TaskDataManaer.Ins.UpdateTriggerTask(taskId);
        return taskData;
    }
    /// <summary>
    /// 触发任务
    /// </summary>
    void TriggerTask(int taskId)
    {
        // Only a task that got a new button is animated; repeats and unknown ids return null.
        var taskData = TriggerTaskWithoutAnim(taskId);
        if (taskData != null)
        {
            StartCoroutine("StartTriggerAnim", taskData);
        }
    }
    /// <summary>
    /// 开始触发动画
    /// </summary>
    IEnumerator StartTriggerAnim(TaskData.Param taskData)//协程序列
    {
        // Scene touch is off for the whole sequence and comes back at the end only if no LockPanel
        // or story panel is open. The main card is the default, Transmit uses the branch card and
        // RecordAppear the thief card.
        AudioManager.Ins.PlaySound(AudioName.DailyOpen);
        ScenesManager.Ins.OpenOrCloseTouch(false);
        GameObject part = newPartMain;
        Animator anim = newPartMainAnim;
        Image icon = m_imgMainIcon;
        Text info = m_textMainInfo;
        newPartsRoot.gameObject.SetActive(true);
        if (taskData.type == (int)TaskType.Transmit)
        {
            part = newPartBranch;
            anim = newPartBranchAnim;
            icon = m_imgBranchIcon;
            info = m_textBranchInfo;
        }
        else if (taskData.type == (int)TaskType.RecordAppear)
        {
            part = newPartThief;
            anim = newPartThiefAnim;
            icon = m_imgThiefIcon;
            info = m_textThiefInfo;
        }
        part.SetActive(true);
        int taskIconIndex = taskData.TaskIcon;
        // A negative icon index keeps the card's current sprite.
        if (taskIconIndex >= 0)
            icon.sprite = MissionManager.Ins.taskIconSpriteRes.GetPhizSprite(taskIconIndex);
        info.text = LanguageManger.Ins.GetText(taskData.languageID);
        // Any {0} placeholder in the localized text is replaced by an empty string.
        info.text = string.Format(info.text, "");
        anim.SetTrigger("play");
        // Waits 2.7s for the card animation before marking the button and flying the card.
        yield return new WaitForSeconds(2.7f);
        // ShowTaskBtnInRoot has already placed a button named with the task id under the task row.
        var btn = taskBTnRoot.transform.Find(taskData.id.ToString());
        SetTaskBtnState(btn.gameObject, true);
        Vector3 targetPos = btn.localPosition;
        // The card body is copied under animRoot and the original card hidden; the copy's
        // LanguageText is destroyed and its title set to the original's text.
        GameObject needFly = anim.transform.Find("Bg/BG").gameObject;
        Text titletext = needFly.transform.Find("Title").GetComponent<Text>();
        part.SetActive(false);
        GameObject clone = GameObject.Instantiate(needFly, animRoot);
        clone.transform.position = needFly.transform.position;
        var title = clone.transform.Find("Title");
        GameObject.Destroy(title.GetComponent<LanguageText>());
        title.GetComponent<Text>().text = titletext.text;
        yield return new WaitForSeconds(0.3f);
        float time = 0.4f;
        // Over 0.4s the copy shrinks to a tenth and moves to the button's local position, then is
        // destroyed.
        clone.transform.DOScale(Vector3.one * 0.1f, time);
        Tween tween = clone.transform.DOLocalMove(targetPos, time);
        tween.onComplete = () =>
        {
            Destroy(clone);
        };
        yield return new WaitForSeconds(time);
        // After the copy lands the button shakes for 1s; only then is the card root hidden and
        // touch restored.
        tween = btn.DOShakeScale(1, 0.1f, 10, 90, true);
        tween.onComplete = () =>
         {
             newPartsRoot.gameObject.SetActive(false);
             if (!UIManager.Ins.IsPanelOpen(PanelName.LockPanel) && !UIManager.Ins.IsPanelOpen(PanelName.UIStoryPanel))
                 ScenesManager.Ins.OpenOrCloseTouch();
         };
    }
    void ShowTaskBtnInRoot(TaskData.Param taskData)
    {
        // Transmit clones the branch template, named with the id, at sibling index 1. Dialog and
        // RecordAppear reuse the single main or thief button, renamed to the id, at first or last
        // position. Other types keep the main button unchanged.
        int id = taskData.id;
        var taskBtn = m_btnTaskMain;
        if (taskData.type == (int)TaskType.Transmit)
        {
            var branch = GameObject.Instantiate(m_btnTaskBranch, taskBTnRoot);
            branch.name = id.ToString();
            branch.gameObject.SetActive(true);
            branch.transform.SetSiblingIndex(1);
            taskBtn = branch;
            UIEventListener.Get(branch).onClick += OnTaskBtnClick;
        }
        else if (taskData.type == (int)TaskType.Dialog)
        {
            m_btnTaskMain.SetActive(true);
            m_btnTaskMain.name = id.ToString();
            m_btnTaskMain.transform.SetAsFirstSibling();
        }
        else if (taskData.type == (int)TaskType.RecordAppear)
        {
            taskBtn = m_btnTaskThief;
            m_btnTaskThief.SetActive(true);
            m_btnTaskThief.name = id.ToString();
            m_btnTaskThief.transform.SetAsLastSibling();
        }
        // Existing entries are kept, so a flag seeded by RecoverMissionUIByData survives; new
        // triggers start with the marker on.
        if (!taskBtnNewDic.ContainsKey(taskBtn.name))
        {
            taskBtnNewDic.Add(taskBtn.name, true);
        }
        if (!taskTipObjDic.ContainsKey(id))
        {
            taskTipObjDic.Add(id, taskBtn);
        }

    }
    void ShowThiefTip(int state)
    {
        // State 0 shows the tip for 3 seconds and starts a 20 second countdown; any other state
        // stops the countdown and hides the timer.
        if (state == 0)
        {
            AudioManager.Ins.PlaySound(AudioName.taskPrompt);
            thiefTips.SetActive(true);
            Invoke("CloseThiefTip", 3f);
            findTime = 20f;
            // Shows 20 at once; UpdateThiefTime rewrites it from the next frame.
            thiefTimeText.text = findTime.ToString();
            thiefTime.SetActive(true);
        }
        else
        {
            Debug.Log("-----------------ShowThiefTip1");
            findTime = 0;
            thiefTime.SetActive(false);
        }
    }
    void CloseThiefTip()
    {
        thiefTips.SetActive(false);
    }
    /// <summary>
    /// Initialized to 20, so Update counts down from the first frame even before ShowThiefTip,
    /// while the timer stays hidden as OnCreat left it.
    /// </summary>
    float findTime = 20f;
    void UpdateThiefTime()
    {
        if (findTime > 0)
        {
            findTime -= Time.deltaTime;
            // Seconds are truncated and padded to two digits: 9.7 shows 09, 12.3 shows 12.
            if ((int)findTime < 10)
            {
                thiefTimeText.text = "0" + (int)findTime;
            }
            else
            {
                thiefTimeText.text = "" + (int)findTime;
            }
        }
        else
        {
            // Because this runs every frame at zero, the timer can only reappear after findTime is
            // set above 0 again.
            thiefTime.SetActive(false);
        }
    }
    void ThiefUpdateTask(int count)
    {
        // Overload for the UpdateThieftask event; it always plays the accept sound.
        ThiefUpdateTask(count, true);
    }
    void ThiefUpdateTask(int count = -1 ,bool playaudio = true)
    {
        // A count of -1 asks the thief game for its cat count; if there is no thief game the count
        // is shown as given.
        if (count == -1 && StoryManager.Ins.thiefGame != null)
        {
            count = StoryManager.Ins.thiefGame.GetCatCount();
        }
        m_textThifeProgress.text = count+ "/9";
        if (playaudio)
        {
            AudioManager.Ins.PlaySound(AudioName.taskAccept);
        }
    }
    void ThieftaskFinish()
    {
        // Finishes the thief task through the shared TaskFinish path, which rewards it only once,
        // then queues a story output.
        TaskFinish(18);
        UIStoryManager.Ins.AddOutPut(1803, true);
    }
}

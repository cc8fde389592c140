/*
 * Shows the details of one task. Open takes a task id and an optional replacement string and looks
 * up the task's data row. It fills the reward, the icon and a background chosen by task type, then
 * sets the localized title and a tip formatted with the replacement string. The row is cached
 * between opens, so reopening with the same id skips the lookup and the reward, icon and
 * background refresh. Scene touch is blocked while the panel is open and restored on close unless
 * the guide or story panel is showing.
 */
using ExcelDatabase.Define;
using UnityEngine;
using UnityEngine.UI;

public class TaskDetailPanel : BaseUIPanel
{
    private GameObject m_btnClose;

    private GameObject m_btnOk;

    private Image m_imgIcon;

    private Text m_textReward;

    private Text m_textTip;

    private Text m_textTitle;

    public Sprite bgMainSprite;

    public Sprite bgBranchSprite;

    public Sprite bgThiefSprite;

    private Image bgImag;

    /// <summary>
    /// Kept so that SetTip can rebuild the tip for the current task without any arguments.
    /// </summary>
    private int nowTaskId;

    private TaskData.Param data;

    /// <summary>
    /// Empty when Open gets no second argument, which makes SetTip show the tip text unchanged.
    /// </summary>
    private string replaceStr;

    public override void OnCreat()
    {
        base.OnCreat();
        m_btnClose = GetGameObject("BtnClose");
        m_btnOk = GetGameObject("BtnOk");
        m_imgIcon = GetComponent<Image>("IconBg/ImageIcon");
        m_textReward = GetComponent<Text>("RewardBg/TextReward");
        m_textTip = GetComponent<Text>("TextTip");
        m_textTitle = GetComponent<Text>("TextTitle");
        bgImag = GetComponent<Image>("IconBg");
        UIEventListener.Get(m_btnClose).onClick += OnEventListener;
        UIEventListener.Get(m_btnOk).onClick += OnEventListener;
    }

    public override void Open(params object[] objs)
    {
        base.Open(objs);
        int taskId = (int)objs[0];
        nowTaskId = taskId;
        if (objs.Length > 1)
        {
            replaceStr = objs[1].ToString();
        }
        else
        {
            replaceStr = string.Empty;
        }
        // The row is only looked up when nothing is cached or the id has changed. Reward, icon and
        // background are set only inside this branch, while the title and tip are set on every
        // open.
        if (data == null || data.id != taskId)
        {
            data = MSingleton<MissionManager>.Ins.mTaskData.param.Find((TaskData.Param obj) => obj.id == taskId);
            m_textReward.text = data.get.ToString();
            m_imgIcon.sprite = MSingleton<MissionManager>.Ins.taskIconSpriteRes.GetPhizSprite(data.TaskIcon);
            // For any type other than these three, the background keeps the sprite from the
            // previously shown task.
            if (data.type == (int)TaskType.Dialog)
            {
                bgImag.sprite = bgMainSprite;
            }
            else if (data.type == (int)TaskType.Transmit)
            {
                bgImag.sprite = bgBranchSprite;
            }
            else if (data.type == (int)TaskType.RecordAppear)
            {
                bgImag.sprite = bgThiefSprite;
            }
        }
        m_textTitle.text = MSingleton<LanguageManger>.Ins.GetText(data.languageID);
        SetTip();
        MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(false);
    }

    public override void Close()
    {
        base.Close();
        if (!MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.NewbieGuidePanel) && !MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.UIStoryPanel))
        {
            MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(true);
        }
    }

    protected override void Release()
    {
        base.Release();
    }

    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnClose)
        {
            MSingleton<UIManager>.Ins.Close(PanelName.TaskDetailPanel);
        }
        else if (obj == m_btnOk)
        {
            MSingleton<UIManager>.Ins.Close(PanelName.TaskDetailPanel);
        }
    }

    /// <summary>
    /// Uses nowTaskId and replaceStr from the last Open. The tip is used as a format string, e.g. a
    /// tip of "Find {0}" with the replacement "the key" becomes "Find the key".
    /// </summary>
    public void SetTip()
    {
        string taskTip = MSingleton<TaskDataManaer>.Ins.GetTaskTip(nowTaskId);
        if (string.IsNullOrEmpty(replaceStr))
        {
            m_textTip.text = taskTip;
        }
        else
        {
            m_textTip.text = string.Format(taskTip, replaceStr);
        }
    }
}

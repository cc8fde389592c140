/*
 * Shows dialogue in a left or right speech bubble with a head icon. The source is either one plain
 * string or a list of UIStoryData entries that clicks step through. Open picks the mode from its
 * arguments and draws the first step with UpdateNowMsgByStep, which can type the text out with a
 * DOTween DOText tween. A bubble click first finishes a running tween and starts a short cooldown
 * counted down in Update; otherwise it advances, and going past the last entry closes the panel.
 * Close applies the last entry's camera state, task tip and output, notifies listeners and resets
 * the story state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UIextension;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UI的串讲游戏剧情展示（播放具体框架，闲谈）
/// </summary>
public class UIStoryPanel : BaseUIPanel
{
    private GameObject m_btnBgL;
    private GameObject m_btnBgR;
    private GameObject m_btnMask;
    private Image m_imgHeadL;
    private Image m_imgHeadR;
    private Text m_textMsgL;
    private Text m_textMsgR;
    private Text m_textMsg;
    /// <summary>
    /// 当前剧情文字输出速度
    /// </summary>
    private int textSpeed = 15;

    private Image headIcon;
    //剧情输出的文本
    private string showStr;
    private List<UIStoryData.Param> nowStorys;
    private int nowStep;

    //是否使用打字动效
    private bool useTween;
    //动效控制器
    private DG.Tweening.Tweener nowTextTween;
    //是否在打字动效的过程中
    private bool inTextAnim;

    /// <summary>
    /// Set false while the cooldown after skipping a typing tween runs, which blocks bubble clicks.
    /// </summary>
    private bool canClickNext = true;

    /// <summary>
    /// Example: after a skip, clicks are ignored for 0.6 seconds of frame time before Update sets
    /// canClickNext again.
    /// </summary>
    private float clickIntervel = 0.6f;
    private float clickCountdown = 0.6f;
    /// <summary>
    /// 只显示文字 无其他特殊情况
    /// </summary>
    private bool justShow;
    public override void OnCreat()
    {
        base.OnCreat();
        m_btnBgL = GetGameObject("BtnBgL");
        m_btnBgR = GetGameObject("BtnBgR");
        m_btnMask = GetGameObject("BtnMask");
        m_imgHeadL = GetComponent<Image>("BtnBgL/ImageHeadL");
        m_imgHeadR = GetComponent<Image>("BtnBgR/ImageHeadR");
        m_textMsgL = GetComponent<Text>("BtnBgL/TextMsgL");
        m_textMsgR = GetComponent<Text>("BtnBgR/TextMsgR");

        UIEventListener.Get(m_btnMask).onClick +=OnEventListener;
        UIEventListener.Get(m_btnBgL).onClick += OnEventListener;
        UIEventListener.Get(m_btnBgR).onClick += OnEventListener;
    }

    /// <summary>
    /// pams needs at least one entry, and the casts below throw if an argument has a different
    /// type.
    /// </summary>
    public override void Open(object[] pams)
    {
        base.Open();
        m_textMsgL.text = string.Empty;
        m_textMsgR.text = string.Empty;
        // 带有三个参数 则是只打字输出文本信息
        if (pams.Length >= 3)//是播放剧情信息
        {
            // In this mode pams[0] is the string, pams[1] the tween flag and pams[2] the justShow
            // flag; nowStorys is cleared because there is no entry list.
            showStr = (string)pams[0];
            useTween = (bool)pams[1];
            justShow = (bool)pams[2];
            nowStep = 0;
            nowStorys = null;
        }
        else
        {
            List<UIStoryData.Param> newList = pams[0] as List<UIStoryData.Param>;
            //如果继续播放相同的剧情 则直接取消
            if (newList == nowStorys && gameObject.activeSelf)
            {
                return;
            }
            justShow = false;
            // The tween flag is optional here and defaults to off.
            if (pams.Length > 1)
            {
                useTween = (bool)pams[1];
            }
            else
            {
                useTween = false;
            }
            // A different list restarts at step 0, while the same list on an inactive panel keeps
            // its current step.
            if (newList != nowStorys)
            {
                nowStep = 0;
                nowStorys = newList;
            }
        }
        // Clicks are re-enabled on each open in case a cooldown was still running.
        canClickNext = true;
        UpdateNowMsgByStep();
        ScenesManager.Ins.OpenOrCloseTouch(false);
    }
    /// <summary>
    /// 更新现在需要输出的信息
    /// </summary>
    private void UpdateNowMsgByStep()
    {
        int dirction = 0;
        int headID = 0;
        // In plain-text mode the direction and head stay 0, so the text shows in the left bubble
        // with head sprite 0.
        if (!justShow)
        {
            UIStoryData.Param nowData = nowStorys[nowStep];
            showStr = LanguageManger.Ins.GetText(nowData.lanId);
            dirction = nowData.direction;
            headID = nowData.charactId;
        }
        if (dirction == 0)//0为左边
        {
            m_btnBgL.SetActive(true);
            m_btnBgR.SetActive(false);
            // m_textMsg and headIcon point at the active bubble's text and image, and the other
            // bubble's text is cleared.
            m_textMsg = m_textMsgL;
            m_textMsgR.text = string.Empty;
            headIcon = m_imgHeadL;
        }
        else  //1为右边
        {
            m_btnBgL.SetActive(false);
            m_btnBgR.SetActive(true);
            m_textMsg = m_textMsgR;
            m_textMsgL.text = string.Empty;
            headIcon = m_imgHeadR;
        }
        // headID indexes phizList directly, so it must be within the list's range.
        headIcon.sprite = MissionManager.Ins.uiStorySpriteRes.phizList[headID];
        if (useTween)//使用打字动效
        {
            m_textMsg.text = string.Empty;
            inTextAnim = true;
            // Typing time grows with length. Example: a 30-character string at textSpeed 15 types
            // for 30 / 15 = 2 seconds.
            float typingTime = showStr.Length / (float)textSpeed;
            nowTextTween = m_textMsg.DOText(showStr, typingTime);
            // inTextAnim clears when the tween completes, including when a click calls Complete on
            // it.
            nowTextTween.onComplete = () => { inTextAnim = false; };
            nowTextTween.SetEase(Ease.Linear);
        }
        else//直接切换
        {
            inTextAnim = false;
            m_textMsg.text = showStr;
        }
    }

    protected override void Release()
    {
        base.Release();
    }

    /// <summary>
    /// 确认关闭的时候 检查是否有UI相关的剧情输出
    /// 输出则保存 然后输出其他剧情记录相关的
    /// </summary>
    public override void Close()
    {
        base.Close();
        // A tween that is still typing is killed so it does not keep writing into the cleared
        // text.
        if (nowTextTween != null)
        {
            nowTextTween.Kill();
        }
        m_textMsgL.text = string.Empty;
        m_textMsgR.text = string.Empty;
        nowTextTween = null;
        if (!UIManager.Ins.IsPanelOpen(PanelName.NewbieGuidePanel))
        {
            ScenesManager.Ins.OpenOrCloseTouch(true);
        }
        // Plain-text mode ends here; the story handling below reads nowStorys and expects it to
        // hold at least one entry.
        if (justShow)
            return;
        // Only the last entry's settings are used.
        UIStoryData.Param parm = nowStorys[nowStorys.Count - 1];
        // camearState 1 calls LockOrUnLockCamera(false) and 2 calls it with true. State 3 closes
        // LockPanel if it is open and turns touch off again after the restore above. Other values
        // change nothing.
        if (parm.camearState== 1)
        {
            ScenesManager.Ins.LockOrUnLockCamera(false);
        }
        else if (parm.camearState == 2)
        {
            ScenesManager.Ins.LockOrUnLockCamera(true);
        }
        else if (parm.camearState ==3)
        {
            if (UIManager.Ins.IsPanelOpen(PanelName.LockPanel))
            {
                UIManager.Ins.Close(PanelName.LockPanel, false);
            }
            ScenesManager.Ins.OpenOrCloseTouch(false);
        }
        // A taskId of 0 means no task. For a found task of Dialog or Transmit type, the tip text
        // is set to this entry's lanId.
        if (parm.taskId != 0)
        {
            TaskData.Param taskData = MissionManager.Ins.mTaskData.param.Find(obj => (obj.id == parm.taskId));
            if (taskData != null)
            {
                if (taskData.type == (int)TaskType.Dialog || taskData.type == (int)TaskType.Transmit)
                {
                    TaskDataManaer.Ins.UpdateTipLan(parm.taskId, parm.lanId);
                }
            }
        }
        //串讲组剧情结束之后发送通知
		UIStoryManager.Ins.AddOutPut(parm.output, true);
        StoryManager.Ins.UpdateTask(parm.taskId, parm.output);
        EventDispatcher.Trigger(Events.SceneStoryEvent.SendOneUIStoryEnd, parm.output);
        // Resetting nowStorys makes the next Open with any list start from step 0.
        nowStep = 0;
        nowStorys = null;
        justShow = false;
    }
    /// <summary>
    /// 监听方法
    /// </summary>
    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnMask)
        {
        }
        else if (obj == m_btnBgL || obj == m_btnBgR)
        {
            // Clicks during the cooldown are ignored.
            if (!canClickNext)
                return;
            if (inTextAnim)//动效正在播放
            {
                // Complete shows the full text and runs onComplete, which clears inTextAnim, so
                // the next click advances.
                nowTextTween.Complete();
                nowTextTween.Kill(true);
                canClickNext = false;
                clickCountdown = clickIntervel;
            }
            else
            {
                // Going past the last entry, or having no list in plain-text mode, closes the
                // panel, which runs Close.
                nowStep++;
                if (nowStorys == null || nowStep >= nowStorys.Count)
                {
                    UIManager.Ins.Close(PanelName.UIStoryPanel,false);
                }
                else
                {
                    UpdateNowMsgByStep();
                }
            }
        }
    }
    private void Update()
    {
        if(!canClickNext)
        {
            // The countdown runs only with the typing effect on. canClickNext is set false only
            // while a tween is typing, and that needs useTween.
            if(useTween)
            {
                clickCountdown -= Time.deltaTime;
                if(clickCountdown <=0)
                {
                    canClickNext = true;
                }
            }
           
        }
    }
}

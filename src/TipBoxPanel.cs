/*
 * General confirmation dialog. Open shows the message from the first argument and picks a button
 * layout from an optional second int. Callers attach OnSure and OnCancle after opening it. Any
 * button click runs the matching callback and then closes the panel. Closing clears both
 * callbacks, so they do not carry over to the next caller.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TipBoxPanel : BaseUIPanel
{
    /// <summary>
    /// Set by the caller after Open and cleared in Close.
    /// </summary>
    public UnityAction OnSure;

    public UnityAction OnCancle;

    private GameObject m_btnBack;

    private GameObject m_btnCancle;

    private GameObject m_btnSure;

    private Text m_textTip;

    private Text m_textTitle;

    public override void OnCreat()
    {
        base.OnCreat();
        m_btnBack = GetGameObject("BtnBack");
        m_btnCancle = GetGameObject("BtnGroups/BtnCancle");
        m_btnSure = GetGameObject("BtnGroups/BtnSure");
        m_textTip = GetComponent<Text>("TextTip");
        m_textTitle = GetComponent<Text>("TextTitle");
        UIEventListener.Get(m_btnSure).onClick += OnEventListener;
        UIEventListener.Get(m_btnBack).onClick += OnEventListener;
        UIEventListener.Get(m_btnCancle).onClick += OnEventListener;
    }

    public override void Open(params object[] objs)
    {
        base.Open(objs);
        m_textTip.text = objs[0].ToString();
        MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(false);
        // Layout 0, the default, shows the back button and hides cancel. Layout 1 shows cancel and
        // hides back. Any other value leaves both as they were. The sure button stays visible in
        // every layout.
        int btnType = 0;
        if (objs.Length > 1)
        {
            btnType = (int)objs[1];
        }
        if (btnType == 0)
        {
            m_btnCancle.SetActive(false);
            m_btnBack.SetActive(true);
        }
        else if (btnType == 1)
        {
            m_btnCancle.SetActive(true);
            m_btnBack.SetActive(false);
        }
    }

    protected override void Release()
    {
        base.Release();
    }

    public override void Close()
    {
        OnSure = null;
        OnCancle = null;
        if (!MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.NewbieGuidePanel) && !MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.UIStoryPanel))
        {
            MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(true);
        }
    }

    /// <summary>
    /// Back and cancel both invoke OnCancle. The close at the end runs after the callback, so while
    /// a callback runs the panel is still open and its callbacks are still set.
    /// </summary>
    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnBack)
        {
            if (OnCancle != null)
            {
                OnCancle();
            }
        }
        else if (obj == m_btnSure)
        {
            if (OnSure != null)
            {
                OnSure();
            }
        }
        else if (obj == m_btnCancle && OnCancle != null)
        {
            OnCancle();
        }
        MSingleton<UIManager>.Ins.Close(PanelName.TipBoxPanel);
    }
}

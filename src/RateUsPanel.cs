/*
 * Rating prompt that blocks scene touch while it is open. Either button records that the player
 * has answered, in PlayerPrefs and in the player data, and then closes the panel. The sure button
 * also opens the hard-coded market URL first.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsPanel : BaseUIPanel
{
    private GameObject m_btnBack;

    private GameObject m_btnSure;

    private Image m_imgWaiting;

    private Text m_textTip;

    private Text m_textTitle;

    public override void OnCreat()
    {
        base.OnCreat();
        m_btnBack = GetGameObject("BtnBack");
        m_btnSure = GetGameObject("BtnSure");
        m_imgWaiting = GetComponent<Image>("ImageWaiting");
        m_textTip = GetComponent<Text>("TextTip");
        m_textTitle = GetComponent<Text>("TextTitle");
        UIEventListener.Get(m_btnSure).onClick += OnEventListener;
        UIEventListener.Get(m_btnBack).onClick += OnEventListener;
    }

    public override void Open()
    {
        base.Open();
        MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(false);
    }

    protected override void Release()
    {
        base.Release();
    }

    /// <summary>
    /// Touch is only handed back to the scene when neither the newbie guide nor the story panel is
    /// open, so closing this prompt does not re-enable touch while one of those is still showing.
    /// </summary>
    public override void Close()
    {
        base.Close();
        if (!MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.NewbieGuidePanel) && !MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.UIStoryPanel))
        {
            MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(true);
        }
    }

    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnSure)
        {
            Application.OpenURL("market://details?id=com.valviria.game.ghostpol");
        }
        // Runs for both buttons. The flag is written both to PlayerPrefs and to the in-memory
        // player data, so the running session and later launches agree.
        PlayerPrefs.SetInt("Player_hasRateUse", 1);
        MSingleton<PlayerDataManager>.Ins.hasRateUs = true;
        MSingleton<UIManager>.Ins.Close(PanelName.RateUsPanel);
    }
}

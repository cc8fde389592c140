/*
 * Mission selection screen. On creation it finds its child objects by path and wires the back,
 * level-one and level-one restart buttons. On each Open it reads the stored grade for mission 1
 * and lights up to three stars against it. Choosing level one, or confirming a restart, asks the
 * mission manager to load mission 1 and then closes this panel; back returns to the main panel.
 * The restart path goes through a tip box, and the reset only happens in that tip box's sure
 * callback.
 */
using ExcelDatabase.Define;
using UnityEngine;
using UnityEngine.UI;

public class MissionChoosePanel : BaseUIPanel
{
    public Material grayMat;

    private GameObject m_btnBack;

    private GameObject m_btnLv1;

    private GameObject m_btnLv1ReStart;

    private GameObject m_btnLv2;

    private GameObject m_btnLv3;

    private GameObject m_btnLv4;

    private GameObject m_btnLv5;

    private Image m_imgStar1;

    private Image m_imgStar2;

    private Image m_imgStar3;

    private Image m_imgUnlock;

    private Text m_textBack;

    private Text m_textNoUnlock1;

    private Text m_textNoUnlock2;

    private Text m_textNoUnlock3;

    private Text m_textNoUnlock4;

    private Text m_textNoUnlock5;

    private Text m_textTitle;

    /// <summary>
    /// Child lookups use paths relative to the panel root, so the star images and the restart
    /// button must sit under BtnLv1 in the hierarchy. Back and level-one clicks share
    /// OnEventListener, which tells them apart by object identity. The restart button uses the UI
    /// Button event instead and always passes mission id 1.
    /// </summary>
    public override void OnCreat()
    {
        base.OnCreat();
        m_btnBack = GetGameObject("BtnBack");
        m_btnLv1 = GetGameObject("BtnLv1");
        m_btnLv1ReStart = GetGameObject("BtnLv1/BtnLv1ReStart");
        m_btnLv2 = GetGameObject("BtnLv2");
        m_btnLv3 = GetGameObject("BtnLv3");
        m_btnLv4 = GetGameObject("BtnLv4");
        m_btnLv5 = GetGameObject("BtnLv5");
        m_imgStar1 = GetComponent<Image>("BtnLv1/ImageStar1");
        m_imgStar2 = GetComponent<Image>("BtnLv1/ImageStar2");
        m_imgStar3 = GetComponent<Image>("BtnLv1/ImageStar3");
        m_imgUnlock = GetComponent<Image>("BtnLv2/ImageUnlock");
        m_textBack = GetComponent<Text>("BtnBack/image/TextBack");
        m_textNoUnlock1 = GetComponent<Text>("BtnLv1/TextNoUnlock1");
        m_textNoUnlock2 = GetComponent<Text>("BtnLv2/TextNoUnlock2");
        m_textNoUnlock3 = GetComponent<Text>("BtnLv3/TextNoUnlock3");
        m_textNoUnlock4 = GetComponent<Text>("BtnLv4/TextNoUnlock4");
        m_textNoUnlock5 = GetComponent<Text>("BtnLv5/TextNoUnlock5");
        m_textTitle = GetComponent<Text>("TextTitle");
        UIEventListener.Get(m_btnBack).onClick += OnEventListener;
        UIEventListener.Get(m_btnLv1).onClick += OnEventListener;
        m_btnLv1ReStart.GetComponent<Button>().onClick.AddListener(delegate
        {
            OnRestBtnClick(1);
        });
    }

    public override void Open()
    {
        base.Open();
        // All stars are first reset to the gray material and tint, then lit one by one. Open can
        // run again on the same instance, so without this reset a star lit earlier would stay lit.
        // Example: a grade of 85 passes the 60 and 80 checks, so two stars turn white and the
        // third stays gray.
        int missionGrad = MSingleton<TaskDataManaer>.Ins.GetMissionGrad(1);
        m_imgStar1.material = grayMat;
        m_imgStar2.material = grayMat;
        m_imgStar3.material = grayMat;
        // All three components are equal, so this is a neutral gray tint that sits on top of the
        // gray material.
        Color color = new Color(0.784313738f, 0.784313738f, 0.784313738f);
        m_imgStar1.color = color;
        m_imgStar2.color = color;
        m_imgStar3.color = color;
        if (missionGrad >= 60)
        {
            // A null material makes the image use its default material, and a white tint leaves
            // the sprite colors unchanged.
            m_imgStar1.material = null;
            m_imgStar1.color = Color.white;
        }
        if (missionGrad >= 80)
        {
            m_imgStar2.material = null;
            m_imgStar2.color = Color.white;
        }
        if (missionGrad >= 100)
        {
            m_imgStar3.material = null;
            m_imgStar3.color = Color.white;
        }
        // The grade is shown out of 100, e.g. 85 becomes 85/100.
        m_textNoUnlock1.text = missionGrad + "/100";
        MSingleton<GameMainManager>.Ins.OpenOrCloseTouch(false);
    }

    protected override void Release()
    {
        base.Release();
    }

    /// <summary>
    /// Opens the tip box with a localized prompt, then subscribes the reset to its OnSure. The tip
    /// box clears OnSure when it closes, so this handler only fires for this one opening.
    /// Confirming deletes the saved task progress for the mission before loading it, so the mission
    /// starts fresh, and then closes this panel.
    /// </summary>
    private void OnRestBtnClick(int missionId)
    {
        string tipText = MSingleton<LanguageManger>.Ins.GetUIText("重新挑战提示说明");
        TipBoxPanel tipBoxPanel = MSingleton<UIManager>.Ins.Open(PanelName.TipBoxPanel, PanelRootLv.Bottom, tipText) as TipBoxPanel;
        tipBoxPanel.OnSure += delegate
        {
            MSingleton<TaskDataManaer>.Ins.DeleteTaskPlayerprefabs(missionId);
            MSingleton<MissionManager>.Ins.LoadMission(missionId);
            MSingleton<UIManager>.Ins.Close(PanelName.MissionChoosePanel);
        };
    }

    /// <summary>
    /// Back swaps to the main panel. Level one loads mission 1 without deleting saved progress,
    /// unlike the restart path.
    /// </summary>
    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnBack)
        {
            MSingleton<UIManager>.Ins.Open(PanelName.MainPanel);
            MSingleton<UIManager>.Ins.Close(PanelName.MissionChoosePanel);
        }
        else if (obj == m_btnLv1)
        {
            MSingleton<MissionManager>.Ins.LoadMission(1);
            MSingleton<UIManager>.Ins.Close(PanelName.MissionChoosePanel);
        }
    }
}

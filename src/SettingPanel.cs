/*
 * Runs the settings panel: two sliders set the background music and sound volumes live, and a
 * language picker changes the language through LanguageManger. Open loads the sliders from
 * AudioManager, turns scene touch off, and shows either the main-menu group or the in-mission
 * group. The in-mission group holds the quit button. Close passes the final sound value on and
 * turns touch back on unless the guide panel or the story panel is open. RefershNowLan keeps both
 * current-language labels and the selection marker in step with LanguageManger.Ins.nowType.
 */
using UnityEngine.EventSystems;
using UIextension;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class SettingPanel : BaseUIPanel
{
    private GameObject m_btnBack;
    private GameObject m_btnChinese;
    private GameObject m_btnEnglish;
    private GameObject m_btnJapanese;
    private GameObject m_btnLanguage;
    private GameObject m_btnLanguageMain;
    private GameObject m_btnQuit;
    private Slider m_slider_music;
    private Slider m_slider_sound;
    private Text m_textNowLan;
    private Text m_textNowLanMain;
    private Text m_textTitle;


    private GameObject partLan;
    private GameObject selectedEffect;
    private GameObject inMain;
    private GameObject inMission;

    private Slider m_bgMusicSlider;
    private Slider m_soundSlider;

    public override void OnCreat()
    {
        base.OnCreat();
        m_btnBack = GetGameObject("BtnBack");
        m_btnChinese = GetGameObject("PartLan/BtnGroup/BtnChinese");
        m_btnEnglish = GetGameObject("PartLan/BtnGroup/BtnEnglish");
        m_btnJapanese = GetGameObject("PartLan/BtnGroup/BtnJapanese");
        m_btnLanguage = GetGameObject("InMission/BtnLanguage");
        m_btnLanguageMain = GetGameObject("InMain/BtnLanguageMain");
        m_btnQuit = GetGameObject("InMission/BtnQuit");
        m_slider_music = GetComponent<Slider>("Slider_music");
        m_slider_sound = GetComponent<Slider>("Slider_sound");
        m_textNowLan = GetComponent<Text>("InMission/BtnLanguage/image/TextNowLan");
        m_textNowLanMain = GetComponent<Text>("InMain/BtnLanguageMain/image/TextNowLanMain");
        m_textTitle = GetComponent<Text>("TextTitle");

        partLan = transform.Find("PartLan").gameObject;
        // The language picker starts hidden, and either language button shows it.
        partLan.SetActive(false);
        selectedEffect = partLan.transform.Find("SelectedEffect").gameObject;
        inMain = transform.Find("InMain").gameObject;
        inMission = transform.Find("InMission").gameObject;


        // m_slider_music and m_bgMusicSlider are found at the same path, as are m_slider_sound and
        // m_soundSlider, so each pair refers to one slider.
        m_bgMusicSlider = GetComponent<Slider>("Slider_music");

        m_bgMusicSlider.onValueChanged.AddListener(OnMusicSlider);
        m_soundSlider = GetComponent<Slider>("Slider_sound");

        m_soundSlider.onValueChanged.AddListener(OnSoundSlider);
        UIEventListener.Get(m_btnBack).onClick += OnEventListener;
        UIEventListener.Get(m_btnChinese).onClick += OnEventListener;
        UIEventListener.Get(m_btnEnglish).onClick += OnEventListener;
        UIEventListener.Get(m_btnJapanese).onClick += OnEventListener;
        UIEventListener.Get(m_btnLanguage).onClick += OnEventListener;
        UIEventListener.Get(m_btnLanguageMain).onClick += OnEventListener;
        UIEventListener.Get(m_btnQuit).onClick += OnEventListener;
    }
    public void OnMusicSlider(float value)
    {
        AudioManager.Ins.SetBgmVolume(value);
    }
    public void OnSoundSlider(float value)
    {
        AudioManager.Ins.SetSoundVolume(value);
    }
    public override void Close()
    {
        base.Close();
        // The slider's final value is handed to SetSoundVolumeNow when the panel closes.
        AudioManager.Ins.SetSoundVolumeNow(m_soundSlider.value);
        // Touch stays off while either panel is open; UIStoryPanel, for one, turns touch off in
        // its own Open.
        if (!UIManager.Ins.IsPanelOpen(PanelName.NewbieGuidePanel) && !UIManager.Ins.IsPanelOpen(PanelName.UIStoryPanel))
        {
            ScenesManager.Ins.OpenOrCloseTouch(true);
        }
    }
    public override void Open()
    {
        base.Open();

        // Assigning Slider.value raises onValueChanged when the value changes, so the volume
        // handlers run with the stored values.
        m_bgMusicSlider.value = AudioManager.Ins.BgmVolume;
        m_soundSlider.value = AudioManager.Ins.SoundVolume;
        RefershNowLan();
        ScenesManager.Ins.OpenOrCloseTouch(false);
        bool littleOpen = UIManager.Ins.IsPanelOpen(PanelName.LittleGamePanel);
        // A mission id below 0 counts as no mission, and an open little game panel also gets the
        // main group, so the quit button is not offered there. Example: id -1 shows InMain, and id
        // 2 with no little game shows InMission.
        if (MissionManager.Ins.NowMissionID <0 || littleOpen)
        {
            inMain.SetActive(true);
            inMission.SetActive(false);
        }
        else
        {
            inMain.SetActive(false);
            inMission.SetActive(true);
        }
    }
    private void RefershNowLan()
    {
        // The Chinese name is the default, so any type other than English or Japanes also shows
        // it, without moving the marker.
        string uiText = "简体中文";
        if(LanguageManger.Ins.nowType == LanguageType.Chiniese)
        {
            selectedEffect.transform.SetParent(m_btnChinese.transform);
        }else if (LanguageManger.Ins.nowType == LanguageType.English)
        {
            uiText = "English";
            selectedEffect.transform.SetParent(m_btnEnglish.transform);
        }
        else if(LanguageManger.Ins.nowType == LanguageType.Japanes)
        {
            uiText = "日本語";
            selectedEffect.transform.SetParent(m_btnJapanese.transform);
        }
        m_textNowLan.text = uiText;
        m_textNowLanMain.text = uiText;
        // The marker is reset to its new parent's origin and made the first sibling, so it draws
        // beneath the button's other children.
        selectedEffect.transform.localPosition = Vector3.zero;
        selectedEffect.transform.SetAsFirstSibling();
    }

    protected override void Release()
    {
        base.Release();
    }

    public override void OnEventListener(GameObject obj)
    {
        base.OnEventListener(obj);
        if (obj == m_btnBack)
        {
            UIManager.Ins.Close(PanelName.SettingPanel, false);
        }
        else if(obj ==m_btnEnglish)
        {
            // Each language button changes the type, refreshes the labels and the marker, then
            // hides the picker.
            LanguageManger.Ins.ChangeLanguageType(LanguageType.English);
            RefershNowLan();
            partLan.SetActive(false);
        }
        else if(obj==m_btnChinese)
        {
            LanguageManger.Ins.ChangeLanguageType(LanguageType.Chiniese);
            RefershNowLan();
            partLan.SetActive(false);
        }
        else if(obj == m_btnJapanese)
        {
            LanguageManger.Ins.ChangeLanguageType(LanguageType.Japanes);
            RefershNowLan();
            partLan.SetActive(false);
        }
        else if(obj == m_btnLanguage||obj==m_btnLanguageMain)
        {
            partLan.SetActive(true);
        }
        else if(obj == m_btnQuit)
        {

           TipBoxPanel panel =  UIManager.Ins.Open(PanelName.TipBoxPanel, LanguageManger.Ins.GetUIText("返回大厅说明")) as TipBoxPanel;
            // Confirming closes the settings panel, leaves the mission and opens the main panel.
            panel.OnSure += () =>
            {
                UIManager.Ins.Close(PanelName.SettingPanel, false);
                MissionManager.Ins.QuitMission();
                UIManager.Ins.Open(PanelName.MainPanel);
            };
           
        }
    }
}

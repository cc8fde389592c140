/*
 * Title screen. Open shows the level-select button only for a returning player (nowPlayLv above 0
 * and not a newbie) and plays the main BGM. The first LateUpdate after each Open turns off touch
 * input through GameMainManager. Start loads mission 0 directly, or for a player with progress
 * asks for confirmation and wipes saved data first. Escape closes settings or a tip box if one is
 * open, otherwise asks whether to quit.
 */
namespace Game.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using Game.Log;
    using Game.Language;
    using Game.Audio;

    public class MainPanel : BaseUIPanel
    {
        private GameObject m_btnLv;
        private GameObject m_btnSetting;
        private GameObject m_btnStart;
        private GameObject m_btnPrivace;

        /// <summary>
        /// Set by every Open and consumed by the next LateUpdate, so touch is turned off once per
        /// opening.
        /// </summary>
        private bool needCloseCamera;

        public override void OnCreat()
        {
            base.OnCreat();
            this.m_btnLv = this.GetGameObject("BtnHor/BtnLv");
            this.m_btnSetting = this.GetGameObject("BtnSetting");
            this.m_btnStart = this.GetGameObject("BtnHor/BtnStart");
            this.m_btnPrivace = this.GetGameObject("BtnPrivace");
            // Hidden at creation; Open re-decides its visibility every time.
            m_btnLv.SetActive(false);
            UIEventListener.Get(this.m_btnStart).onClick += this.OnEventListener;
            UIEventListener.Get(this.m_btnSetting).onClick += this.OnEventListener;
            UIEventListener.Get(this.m_btnLv).onClick += this.OnEventListener;
            UIEventListener.Get(this.m_btnPrivace).onClick += this.OnEventListener;
        }

        public override void Open()
        {
            base.Open();
            needCloseCamera = true;
            if (MSingleton<PlayerDataManager>.Ins.nowPlayLv > 0 && !MSingleton<PlayerDataManager>.Ins.isNewbie)
            {
                m_btnLv.SetActive(true);
            }
            else
                m_btnLv.SetActive(false);

            MSingleton<AudioManager>.Ins.PlayBGM(AudioName.BGM0);
        }


        protected override void Release()
        {
            base.Release();
        }

        public override void OnEventListener(GameObject obj)
        {
            base.OnEventListener(obj);
            if (obj == m_btnSetting)
            {
                MSingleton<UIManager>.Ins.Open(PanelName.SettingPanel);
            }
            else if (obj == m_btnStart)
            {
                if (MSingleton<PlayerDataManager>.Ins.nowPlayLv > 0 && !MSingleton<PlayerDataManager>.Ins.isNewbie)
                {
                    // Only players with progress are warned, because continuing erases their save.
                    var tipBox = (MSingleton<UIManager>.Ins.Open(PanelName.TipBoxPanel, MSingleton<LanguageManger>.Ins.GetUIText("新游戏说明")) as TipBoxPanel);
                    tipBox.OnSure += () =>
                    {
                        // Clears player and mission task data, then every PlayerPrefs key
                        // (including the newbie flag NewbieGuidePanel writes), and saves before
                        // loading mission 0 so the wipe persists.
                        MSingleton<PlayerDataManager>.Ins.DeletePlayDatas();
                        MSingleton<TaskDataManaer>.Ins.UnloadNowMissionData();
                        PlayerPrefs.DeleteAll();
                        PlayerPrefs.Save();
                        MSingleton<MissionManager>.Ins.LoadMission(0);
                        MSingleton<UIManager>.Ins.Close(PanelName.MainPanel, false);
                    };
                }
                else
                {
                    MSingleton<MissionManager>.Ins.LoadMission(0);
                    MSingleton<UIManager>.Ins.Close(PanelName.MainPanel, false);
                }
            }
            else if (obj == m_btnLv)
            {
                // Closes the title before opening the mission chooser so the two are not shown
                // together.
                MSingleton<UIManager>.Ins.Close(PanelName.MainPanel, false);
                MSingleton<UIManager>.Ins.Open(PanelName.MissionChoosePanel);
            }
            else if (obj == m_btnPrivace)
            {
                // Opens the privacy policy page in the system browser.
                Application.OpenURL("http://www.studio.example/privacy.html");
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape peels off one layer per press: settings first, then a tip box, and only
                // with neither open the quit prompt.
                if (MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.SettingPanel))
                {
                    MSingleton<UIManager>.Ins.Close(PanelName.SettingPanel, false);
                }
                else if (MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.TipBoxPanel))
                {
                    MSingleton<UIManager>.Ins.Close(PanelName.TipBoxPanel, false);
                }
                else
                {
                    var tipBox = (MSingleton<UIManager>.Ins.Open(PanelName.TipBoxPanel, MSingleton<LanguageManger>.Ins.GetUIText("退出游戏说明"),1) as TipBoxPanel);
                    tipBox.OnSure += () =>
                    {
                        // Prefs are flushed before quitting so pending changes are written.
                        PlayerPrefs.Save();
                        Application.Quit();
                    };
                }
            }
        }

        private void LateUpdate()
        {
            if (needCloseCamera)
            {
                MSingleton<GameMainManager>.Ins.OpenOrCloseTouch(false);
                needCloseCamera = false;
            }

        }
    }
}

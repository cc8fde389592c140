/*
 * Shows a mini-game's outcome. Open reads the game id, win flag, seconds used and an optional
 * restart flag, switches between the Win and Lose subtrees, and plays a success or failure sound.
 * Either button raises QuitLittleGame or ResetLittleGame with the stored id, which LittleGamePanel
 * handles, and then the panel closes itself.
 */
namespace Game.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using UnityEngine.Events;
    using Game.Audio;

    /// <summary>
    /// 小游戏挑战结束面板
    /// </summary>
    public class LittleGameResultPanel : BaseUIPanel
    {
        private GameObject m_btnAgain;
        private GameObject m_btnCancle;
        private Text m_textAgain;
        private Text m_textBestRecord;
        private Text m_textCancle;
        private Text m_textGrade;
        private Text m_textRecord;
        private Text m_textTitle;

        private GameObject winObj;
        private GameObject loseObj;

        private Animator mPaperAnim;

        /// <summary>
        /// Kept from Open so the button handler can name the game in its events.
        /// </summary>
        private int gameId;
        private bool isWin;
        private int useTime;

        public override void OnCreat()
        {
            base.OnCreat();
            this.m_btnAgain = this.GetGameObject("BtnGrid/BtnAgain");
            this.m_btnCancle = this.GetGameObject("BtnGrid/BtnCancle");
            this.m_textAgain = this.GetComponent<Text>("BtnGrid/BtnAgain/TextAgain");
            this.m_textBestRecord = this.GetComponent<Text>("Win/TextBestRecord");
            this.m_textCancle = this.GetComponent<Text>("BtnGrid/BtnCancle/TextCancle");
            this.m_textGrade = this.GetComponent<Text>("Win/TextGrade");
            this.m_textRecord = this.GetComponent<Text>("Win/TextRecord");
            this.m_textTitle = this.GetComponent<Text>("Win/TextTitle");
            mPaperAnim = this.GetComponent<Animator>("Win/Gua");

            UIEventListener.Get(this.m_btnCancle).onClick += this.OnEventListener;
            UIEventListener.Get(this.m_btnAgain).onClick += this.OnEventListener;

            winObj = transform.Find("Win").gameObject;
            loseObj = transform.Find("Lose").gameObject;
        }

        public override void Open(object[] objs)
        {
            base.Open(objs);
            // The first three entries must be boxed int, bool and int exactly; any other boxed
            // type makes these casts throw.
            gameId = (int)objs[0];
            isWin = (bool)objs[1];
            useTime = (int)objs[2];
            bool canRestart = true;
            // Only a fourth entry can turn restart off; LittleGamePanel supplies false for games
            // whose type is not 1.
            if (objs.Length == 4)
                canRestart = (bool)objs[3];
            SetCanRestart(canRestart);
            // Runs after SetCanRestart and hides Again on a win, so Again can appear only after a
            // loss that allows restart.
            ChangWinUI(isWin);
            if (isWin)
            {
                // Shows the seconds used, for example 39 becomes "39s".
                m_textGrade.text = string.Format("{0}s", useTime);
                mPaperAnim.SetTrigger("show");
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.challengeSuccess);
            }
            else
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.challengeFailed);
            }
            // Removes a tip box left on top so it does not cover the result.
            if (MSingleton<UIManager>.Ins.IsTop(PanelName.TipBoxPanel))
            {
                MSingleton<UIManager>.Ins.Close(PanelName.TipBoxPanel, false);
            }
        }

        private void SetCanRestart(bool can)
        {
            if (can)
                m_btnAgain.SetActive(true);
            else
                m_btnAgain.SetActive(false);
        }

        private void ChangWinUI(bool win)
        {
            if (win)
            {
                winObj.SetActive(true);
                loseObj.SetActive(false);
                m_btnAgain.SetActive(false);
                m_textCancle.text = MSingleton<LanguageManger>.Ins.GetUIText("完成挑战");
            }
            else
            {
                winObj.SetActive(false);
                loseObj.SetActive(true);
                m_textCancle.text = MSingleton<LanguageManger>.Ins.GetUIText("退出挑战");
            }
        }

        protected override void Release()
        {
            base.Release();
        }

        public override void OnEventListener(GameObject obj)
        {
            base.OnEventListener(obj);
            // After either button event, the close below runs for any object passed in.
            if (obj == this.m_btnCancle)
            {
                EventDispatcher.Trigger(Events.GameEvent.QuitLittleGame, gameId);
            }
            else if (obj == this.m_btnAgain)
            {
                EventDispatcher.Trigger(Events.GameEvent.ResetLittleGame, gameId);
            }

            MSingleton<UIManager>.Ins.Close(PanelName.LittleGameResultPanel, false);
        }

    }
}

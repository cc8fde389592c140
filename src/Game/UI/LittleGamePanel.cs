/*
 * Hosts one mini-game at a time. Open instantiates the given prefab under mGameRoot, looks up that
 * game's LittleGameData row by id, and sets up a CountDownTime that counts down from allTime, or
 * counts up when allTime is 0. The game controller reports back through its gameQuit and
 * gameFinished delegates. OnGameFinish turns the elapsed time into a grade and opens
 * LittleGameResultPanel, whose buttons raise ResetLittleGame or QuitLittleGame events that this
 * panel acts on only when the id matches nowGameID. InLittleGameStory events pause the timer and
 * block the buttons while a story plays.
 */
namespace Game.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using Data.Misssion;
    using UnityEngine.Events;
    using Game.Tasks;
    using Game.Audio;


    /// <summary>
    /// 小游戏
    /// </summary>
    public class LittleGamePanel : BaseUIPanel
    {
        private GameObject m_btnBack;
        private GameObject m_btnSetting;
        private Text m_textTime;
        public GameObject timeBg;
        /// <summary>
        /// Timer on the time text. OnGameReset sets its mode and start value and leaves it paused;
        /// StartGame, story events and finish or quit then flip isPaused.
        /// </summary>
        private CountDownTime mTimer;
        public Transform mGameRoot;

        private GameObject mGameObj;
        private LittleGameCtrlBase mCtrl;
        /// <summary>
        /// Id of the game instance under mGameRoot, or 0 after OnGameQuit. Open compares against it
        /// to decide whether to reuse the existing instance.
        /// </summary>
        private int nowGameID;
        /// <summary>
        /// Config row for nowGameID. allTime picks the timer mode, timeBest and timeSecond are
        /// grade thresholds, bestGet, seconGet and threeGet are the grades, and type decides
        /// whether the result panel offers a restart.
        /// </summary>
        private LittleGameData.Param mData;
        /// <summary>
        /// Cleared while a story plays; OnEventListener ignores back and settings clicks until it
        /// is true again.
        /// </summary>
        private bool canClick = true;

        public override void OnCreat()
        {
            base.OnCreat();
            this.m_btnBack = this.GetGameObject("BtnBack");
            this.m_btnSetting = this.GetGameObject("BtnSetting");
            this.m_textTime = this.GetComponent<Text>("TimeBg/TextTime");
            timeBg = transform.Find("TimeBg").gameObject;
            mGameRoot = transform.Find("GameRoot");
            mTimer = m_textTime.GetComponent<CountDownTime>();

            UIEventListener.Get(this.m_btnBack).onClick += this.OnEventListener;
            UIEventListener.Get(this.m_btnSetting).onClick += this.OnEventListener;

            // These are the int and bool overloads, registered once here and removed in OnDestroy;
            // the int handlers filter by game id.
            EventDispatcher.Add<int>(Events.GameEvent.ResetLittleGame, OnGameReset);
            EventDispatcher.Add<int>(Events.GameEvent.QuitLittleGame, OnGameQuit);
            EventDispatcher.Add<bool>(Events.GameEvent.InLittleGameStory, InStory);
        }

        private void OnDestroy()
        {
            EventDispatcher.Remove<int>(Events.GameEvent.ResetLittleGame, OnGameReset);
            EventDispatcher.Remove<int>(Events.GameEvent.QuitLittleGame, OnGameQuit);
            EventDispatcher.Remove<bool>(Events.GameEvent.InLittleGameStory, InStory);
        }

        private void InStory(bool inStory)
        {
            // Buttons are blocked and the timer is frozen for exactly as long as the story lasts.
            canClick = !inStory;
            if (mTimer != null)
                mTimer.isPaused = inStory;
        }

        public override void Open(object[] objs)
        {
            base.Open();
            MSingleton<AudioManager>.Ins.PlayBGM(AudioName.BGMLittleGame);
            // With no arguments the panel keeps its previous game, skips the reset and leaves the
            // generic mini-game BGM playing.
            if (objs == null)
                return;
            // objs[0] is parsed from its string form, so either a boxed int or a numeric string
            // works as the id; objs[1] must be the prefab GameObject.
            int gameid = int.Parse(objs[0].ToString());
            GameObject objGame = (GameObject)objs[1];
            // Reopening the same id only resets the existing instance; a different id builds a new
            // one.
            if (nowGameID != gameid)
            {
                var datas = MSingleton<MissionManager>.Ins.mLittleGameData;
                mData = datas.param.Find((obj) => { return obj.id == gameid; });

                mGameObj = Instantiate(objGame, mGameRoot);
                mCtrl = mGameObj.GetComponent<LittleGameCtrlBase>();
                mCtrl.Init();
                nowGameID = gameid;

                mCtrl.gameQuit += OnGameQuit;
                mCtrl.gameFinished += this.OnGameFinish;
                // Runs after mData and mCtrl are assigned, because OnGameReset reads both.
                OnGameReset();
            }
            else
            {
                OnGameReset();
            }

            //播放对应小游戏的BGM
            if (mData.BGM != string.Empty && mData.BGM != "null")
            {
                // BGM must exactly match an AudioName member name or Enum.Parse throws; an empty
                // string or the literal "null" stops the music instead.
                MSingleton<AudioManager>.Ins.PlayBGM((AudioName)System.Enum.Parse(typeof(AudioName), mData.BGM));
            }
            else
            {
                MSingleton<AudioManager>.Ins.StopBGM();
            }
        }

        public void StartGame()
        {
            // Clears the pause OnGameReset left on the timer, then hands control to the game
            // controller.
            mTimer.isPaused = false;
            mCtrl.StartGame();
        }

        /// <summary>
        /// Order matters: OnSureCancle still needs nowGameID for QuitLittleGame, and mCtrl is read
        /// for the result before its object is destroyed and the id cleared.
        /// </summary>
        public void OnGameQuit()
        {
            OnSureCancle();
            mTimer.isPaused = true;
            var result = new LittleGameGradeInfo();
            // mGrade holds what OnGameFinish wrote back, which is 0 on a loss.
            result.isWin = mCtrl.Finished;
            result.grade = mCtrl.mGrade;
            result.id = nowGameID;
            EventDispatcher.Trigger(Events.GameEvent.PushLittleGameResult, result);
            Destroy(mGameObj);
            mGameObj = null;
            nowGameID = 0;
            canClick = true;
        }

        private void OnSureCancle()
        {
            Debug.Log("确认退出");
            StopAllCoroutines();
            // KillAll stops every DOTween tween in the scene, not only this panel's.
            DG.Tweening.DOTween.KillAll();
            MSingleton<UIManager>.Ins.Close(PanelName.LittleGamePanel, false);
            MSingleton<MissionManager>.Ins.QuitLittleGame(nowGameID);
        }

        /// <summary>
        /// Handler for the QuitLittleGame event from the result panel; ids of other games are
        /// ignored.
        /// </summary>
        private void OnGameQuit(int gameID)
        {
            if (gameID == nowGameID)
            {
                OnGameQuit();
            }
        }

        /// <summary>
        /// Both branches leave the timer paused; only a countdown gets OnTimeOver as its zero
        /// callback.
        /// </summary>
        private void OnGameReset()
        {
            if (mData.allTime == 0)
            {
                mTimer.tickType = CountDownTime.TICK_TYPE.Count_Up;
                mTimer.SetIncrease(0f);
                mTimer.isPaused = true;
            }
            else
            {
                mTimer.tickType = CountDownTime.TICK_TYPE.Count_Down;
                mTimer.SetRemainTime(mData.allTime);
                mTimer.callBack = OnTimeOver;
                mTimer.isPaused = true;
            }
            canClick = true;
            mCtrl.ResetGame();
        }

        /// <summary>
        /// Reset from the result panel's Again button unpauses the timer immediately instead of
        /// waiting for StartGame.
        /// </summary>
        private void OnGameReset(int gameID)
        {
            if (gameID == nowGameID)
            {
                OnGameReset();
                mTimer.isPaused = false;
                canClick = true;
            }
        }

        /// <summary>
        /// Grades a win from the time used and opens the result panel; a loss scores 0.
        /// </summary>
        public void OnGameFinish(bool win)
        {
            mTimer.isPaused = true;

            var result = new LittleGameGradeInfo();
            result.isWin = win;
            result.id = nowGameID;

            int useTime = 0;
            if (win)
            {
                if (mData.allTime == 0)
                {
                    // Count-up example: with timeBest 30 and timeSecond 60, 25 s gives bestGet, 45
                    // s gives seconGet and 70 s gives threeGet.
                    useTime = Mathf.FloorToInt(mTimer.timeIncrease);
                    if (useTime <= mData.timeBest)
                        result.grade = mData.bestGet;
                    else if (useTime > mData.timeBest && useTime <= mData.timeSecond)
                        result.grade = mData.seconGet;
                    else
                        result.grade = mData.threeGet;
                }
                else
                {
                    // Elapsed seconds: allTime 60 with 20.4 remaining gives floor(39.6) = 39. In
                    // this mode useTime at or above timeBest earns bestGet, and below timeBest but
                    // at or above timeSecond earns seconGet.
                    useTime = Mathf.Abs(Mathf.FloorToInt(mData.allTime - mTimer.timeRemaining));
                    if (useTime >= mData.timeBest)
                        result.grade = mData.bestGet;
                    else if (useTime < mData.timeBest && useTime >= mData.timeSecond)
                        result.grade = mData.seconGet;
                    else
                        result.grade = mData.threeGet;
                }
            }
            else
            {
                result.grade = 0;
            }

            // Written back so OnGameQuit reports the same grade.
            mCtrl.mGrade = result.grade;
            // Type 1 passes three arguments, so the result panel keeps its default restart; other
            // types pass false to hide Again. useTime stays 0 on a loss.
            if (mData.type == 1)
                MSingleton<UIManager>.Ins.Open(PanelName.LittleGameResultPanel, nowGameID, mCtrl.Finished, useTime);
            else
                MSingleton<UIManager>.Ins.Open(PanelName.LittleGameResultPanel, nowGameID, mCtrl.Finished, useTime, false);
        }

        private void OnTimeOver()
        {
            // A countdown reaching zero ends the game as a loss through the controller.
            mCtrl.FinishedGame(false);
        }

        protected override void Release()
        {
            base.Release();
        }

        public override void OnEventListener(GameObject obj)
        {
            base.OnEventListener(obj);
            if (!canClick)
                return;

            if (obj == this.m_btnBack)
            {
                var tip = MSingleton<UIManager>.Ins.Open(PanelName.TipBoxPanel, PanelRootLv.Bottom, MSingleton<LanguageManger>.Ins.GetUIText("退出限时挑战说明")) as TipBoxPanel;
                // Confirming quits through the parameterless OnGameQuit, reporting whatever
                // Finished and mGrade currently hold.
                tip.OnSure += OnGameQuit;

            }
            else if (obj == this.m_btnSetting)
            {
                MSingleton<UIManager>.Ins.Open(PanelName.SettingPanel);
            }
        }

    }
}

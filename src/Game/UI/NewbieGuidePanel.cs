/*
 * Scripts the first-play tutorial as a chain of coroutines tracked by step. Open runs FirstStep
 * once while step is 0; it plays the intro video, shows opening text and queues the mission's UI
 * story. Later steps start when a SendOneUIStoryEnd event reports a finished story id, and step
 * guards keep each coroutine from running twice. FourStep switches to mission 1, whose
 * MissionLoaded event plays an explosion with camera shake. Clicking the finger tip button ends
 * the guide: it clears the newbie flag, destroys the panel and raises NewbieGuideFinish.
 */
namespace Game.UI
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using System.Collections.Generic;
    using Game.Language;
    using DG.Tweening;
    using UnityEngine.Events;
    using Game.Audio;
    using UnityEngine.RectTransformExtensions;
    using UnityEngine.Video;

    public class NewbieGuidePanel : BaseUIPanel
    {
        private GameObject m_btnFingerTip;
        /// <summary>
        /// 遮罩按钮  防止点击UI关闭点击
        /// </summary>
        private GameObject m_btnMask;
        private Image m_imgFingerD;
        private Image m_imgFingerS;
        private Text m_textDrag;
        private Text m_textFirst;
        private Text m_textScale;
        private RectTransform finger;

        private Animator mTextAnimator;
        private Animator mFlogAnimator;
        private Animator mBoomAnimator;

        private AnimatorStateInfo animInfo;
        /// <summary>
        /// Tutorial progress from 0 to 4, set at the start of each step coroutine; story-end
        /// handlers only start a step whose number is above the current value.
        /// </summary>
        private int step;
        /// <summary>
        /// Camera target for StartCameraMove.
        /// </summary>
        private Vector3 finalPos = new Vector3(-1340, 218, -100);
        private List<UIStoryData.Param> nowStoryList;
        public RectTransform storyPoint;
        /// <summary>
        /// Shown during the intro and hidden in FourStep just before the mission switch.
        /// </summary>
        private GameObject fitMaskBgs;

        public VideoPlayer mVideoPlayer;

        public override void OnCreat()
        {
            base.OnCreat();
            this.m_btnFingerTip = this.GetGameObject("BtnFingerTip");
            this.m_btnMask = this.GetGameObject("PartFirst/BtnMask");
            this.m_imgFingerD = this.GetComponent<Image>("BtnFingerTip/ImageFingerD");
            this.m_imgFingerS = this.GetComponent<Image>("BtnFingerTip/ImageFingerS");
            this.m_textDrag = this.GetComponent<Text>("BtnFingerTip/TextDrag");
            this.m_textFirst = this.GetComponent<Text>("PartFirst/TextFirst");
            this.m_textScale = this.GetComponent<Text>("BtnFingerTip/TextScale");
            finger = transform.Find("finger").GetComponent<RectTransform>();
            mTextAnimator = this.GetComponent<Animator>("PartFirst");
            // Kept hidden until FirstStep turns it on, which starts its text clip.
            mTextAnimator.gameObject.SetActive(false);
            mVideoPlayer = this.GetComponent<VideoPlayer>("VideoImage");
            mFlogAnimator = this.GetComponent<Animator>("Flog");
            mBoomAnimator = this.GetComponent<Animator>("Boom");
            storyPoint = this.GetComponent<RectTransform>("storyPoint");
            fitMaskBgs = GetGameObject("FitBGs");

            UIEventListener.Get(this.m_btnFingerTip).onClick += this.OnEventListener;
            // Stays hidden until the ContinueCardStart story ends, since clicking it finishes the
            // whole guide.
            m_btnFingerTip.SetActive(false);
            // Removed in OnDestroy and again in NewbieGuideEnd.
            EventDispatcher.Add<int>(Events.SceneStoryEvent.SendOneUIStoryEnd, OnOneUIStoryEnd);
            EventDispatcher.Add<int>(Events.GameEvent.MissionLoaded, OnMissionLoaded);
            step = 0;
        }



        private void OnDestroy()
        {
            EventDispatcher.Remove<int>(Events.GameEvent.MissionLoaded, OnMissionLoaded);
            EventDispatcher.Remove<int>(Events.SceneStoryEvent.SendOneUIStoryEnd, OnOneUIStoryEnd);
        }

        private void OnMissionLoaded(int missionID)
        {
            // Only mission 1, which FourStep loads, triggers the explosion.
            if (missionID == 1)
            {
                MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(false);
                // Started by name, so the string must match the coroutine method's name.
                StartCoroutine("StartBoom");
            }
        }

        private IEnumerator StartBoom()
        {
            // Zooms the camera and records its position so the shake can be undone exactly.
            MSingleton<GameMainManager>.Ins.mSceneMainCamera.orthographicSize = 450;
            var startPos = MSingleton<GameMainManager>.Ins.mSceneMainCamera.transform.position;
            mFlogAnimator.SetBool("open", true);
            yield return new WaitForSeconds(0.6f);
            mBoomAnimator.gameObject.SetActive(true);

            mBoomAnimator.SetTrigger("play");
            // Shakes for 1.1 s with strength 20, vibrato 10 and randomness 90. The wait below
            // matches that duration, then Kill(true) completes the tween and the saved position is
            // restored.
            var tween = MSingleton<GameMainManager>.Ins.mSceneMainCamera.DOShakePosition(1.1f,20, 10, 90);
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.vaultExplode);
            yield return new WaitForSeconds(1.1f);
            tween.Kill(true);
            MSingleton<GameMainManager>.Ins.mSceneMainCamera.transform.position = startPos;

            mBoomAnimator.gameObject.SetActive(false);
            MSingleton<UIStoryManager>.Ins.AddOutPut(1, true);
        }

        private IEnumerator StartCameraMove()
        {
            // Touch stays off while the camera glides to finalPos for 1.5 s; the wait matches the
            // tween so the sound and story 14 follow its arrival.
            MSingleton<GameMainManager>.Ins.OpenOrCloseTouch(false);
            MSingleton<GameMainManager>.Ins.mSceneMainCamera.transform.DOMove(finalPos, 1.5f);
            yield return new WaitForSeconds(1.5f);
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.crowdNoise);
            MSingleton<UIStoryManager>.Ins.AddOutPut(14, true);
        }

        public override void Open()
        {
            base.Open();
            // After the first opening, step is at least 1, so reopening never replays the intro.
            if (step == 0)
            {
                StartCoroutine("FirstStep");
            }
        }

        public override void Close()
        {
            base.Close();
        }

        private IEnumerator FirstStep()
        {
            MSingleton<AudioManager>.Ins.StopBGM();
            fitMaskBgs.SetActive(true);
            MSingleton<NewbieGuideCtrl>.Ins.SetSceneCanClick(false);
            step = 1;
            mVideoPlayer.Play();
            // The video is hidden after this fixed wait rather than on the player's end event.
            yield return new WaitForSeconds(17.6f);
            mVideoPlayer.gameObject.SetActive(false);
            MSingleton<AudioManager>.Ins.PlayBGM(AudioName.BGM0);
            yield return new WaitForSeconds(3);
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.girlCry);
            m_textFirst.text = MSingleton<LanguageManger>.Ins.GetText(1);
            mTextAnimator.gameObject.SetActive(true);
            // The animator starts its clip on its first update after being turned on.
            yield return null;
            AnimatorClipInfo[] infos = mTextAnimator.GetCurrentAnimatorClipInfo(0);
            yield return new WaitForSeconds(infos[0].clip.length);
            // Queues the mission's story, registers it as a task, and only then lets the scene
            // take clicks again.
            nowStoryList = MSingleton<UIStoryManager>.Ins.AddOutPut(MSingleton<MissionManager>.Ins.nowMissionData.StoryID, true);
            MSingleton<StoryManager>.Ins.AddNewTask(MSingleton<MissionManager>.Ins.nowMissionData.StoryID, 1);
            MSingleton<NewbieGuideCtrl>.Ins.SetSceneCanClick(true);
        }

        private void OnOneUIStoryEnd(int id)
        {
            if (id == (int)SceneStoryID.AngleActDone)
            {
                if (step < 2)
                    StartCoroutine("TwoStep");
            }
            else if (id == (int)SceneStoryID.KidWakeUp)
            {
                if (step < 3)
                    StartCoroutine("ThreeStep");
            }
            else if (id == (int)SceneStoryID.KidClickHatOver)
            {
                // Converts the red hat child's world position to a UI anchor so the finger points
                // at it, then allows the hat to be clicked.
                var hatTrans = MSingleton<NewbieGuideCtrl>.Ins.hatAnimator.transform.Find("hongmao");
                Vector2 pos = MSingleton<UIClickEffectManager>.Ins.WorldToAnchor(hatTrans.gameObject);
                ShowGuideFinger(pos);
                MSingleton<NewbieGuideCtrl>.Ins.hatCanClick = true;
            }
            else if (id == (int)SceneStoryID.KidWalk)
            {
                if (step < 4)
                    StartCoroutine("FourStep");
            }
            else if (id == (int)SceneStoryID.StartCameraMove)
            {
                StartCoroutine("StartCameraMove");
            }
            else if (id == (int)SceneStoryID.ContinueCardStart)
            {
                // Turns off scene touch, shows the finishing button and moves this panel to last
                // sibling so it draws above the other panels.
                MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(false);
                m_btnFingerTip.SetActive(true);
                transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Restores touch, writes the newbie flag as 0 and saves it, destroys the panel, removes
        /// its subscriptions, then announces that the guide has finished.
        /// </summary>
        private void NewbieGuideEnd()
        {
            MSingleton<ScenesManager>.Ins.OpenOrCloseTouch(true);
            PlayerPrefs.SetInt("Player_isNewbie", 0);
            PlayerPrefs.Save();
            MSingleton<PlayerDataManager>.Ins.isNewbie = false;
            MSingleton<UIManager>.Ins.CloseWithDestroy(PanelName.NewbieGuidePanel);
            EventDispatcher.Remove<int>(Events.SceneStoryEvent.SendOneUIStoryEnd, OnOneUIStoryEnd);
            EventDispatcher.Remove<int>(Events.GameEvent.MissionLoaded, OnMissionLoaded);
            EventDispatcher.Trigger(Events.UIEvent.NewbieGuideFinish);
        }

        /// <summary>
        /// Opens the fog and queues story 3 after a 2.14 s wait.
        /// </summary>
        private IEnumerator TwoStep()
        {
            step = 2;
            mFlogAnimator.SetBool("open", true);
            yield return new WaitForSeconds(2.14f);
            MSingleton<UIStoryManager>.Ins.AddOutPut(3, true);
        }

        /// <summary>
        /// Points the finger at the kid and allows it to be clicked. The single yield exists only
        /// so this can run as a coroutine.
        /// </summary>
        private IEnumerator ThreeStep()
        {
            step = 3;
            AISpineControl kid = MSingleton<NewbieGuideCtrl>.Ins.kid;
            Vector2 pos = MSingleton<UIClickEffectManager>.Ins.WorldToAnchor(kid.gameObject);
            ShowGuideFinger(pos);
            MSingleton<NewbieGuideCtrl>.Ins.kidCanClick = true;
            yield return null;
        }

        /// <summary>
        /// Blocks scene clicks, closes any open UI story, closes the fog, and plays the final text
        /// animation with texts 10 and 11 in turn. It then places the camera at a fixed position,
        /// hides the masks and reloads into mission 1.
        /// </summary>
        private IEnumerator FourStep()
        {
            step = 4;
            MSingleton<NewbieGuideCtrl>.Ins.SetSceneCanClick(false);
            if (MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.UIStoryPanel))
            {
                MSingleton<UIManager>.Ins.Close(PanelName.UIStoryPanel, false);
            }
            mFlogAnimator.SetBool("open", false);
            yield return new WaitForSeconds(0.62f);
            mTextAnimator.SetTrigger("final");
            m_textFirst.text = MSingleton<LanguageManger>.Ins.GetText(10);
            yield return new WaitForSeconds(2.3f);
            m_textFirst.text = MSingleton<LanguageManger>.Ins.GetText(11);
            yield return new WaitForSeconds(2.7f);
            Vector3 cameraPos = new Vector3(-1360, 920, 0);
            MSingleton<GameMainManager>.Ins.mSceneMainCamera.transform.position = cameraPos;
            fitMaskBgs.SetActive(false);
            MSingleton<MissionManager>.Ins.QuitMission();
            MSingleton<MissionManager>.Ins.LoadMission(1);
        }

        public void ShowGuideFinger(Vector2 pos)
        {
            // pos is an anchored position, as produced by WorldToAnchor.
            finger.anchoredPosition = pos;
            finger.gameObject.SetActive(true);
        }

        public void HideGuideFinger()
        {
            finger.gameObject.SetActive(false);
        }




        protected override void Release()
        {
            base.Release();
        }

        public override void OnEventListener(GameObject obj)
        {
            base.OnEventListener(obj);
            if (obj == this.m_btnMask)
            {
            }
            else if (obj == this.m_btnFingerTip)
            {
                NewbieGuideEnd();
            }
        }

    }
}

/*
 * Runs one puzzle level in which an old man walks between clickable props while a cat, a ball and
 * a key open the way to the ending. Init looks up every prop by path, wires click handlers and
 * builds the table of paired doors. StartGame then plays a scripted opening, which SkipStartStory
 * can jump past, and leaves the man patrolling the upper floor. Each click on a trigger either
 * starts CheckTriggerObj, which walks the man to the prop and ends in OnOneTriggerFinish, or is
 * queued in willTrigger while he is busy. OnOneTriggerFinish picks the next task from the queue or
 * goes back to patrolling, and runs the side chains for the ball, cat, key, photo and final door.
 * State shared across coroutines: canClick, nowTrigger, willTrigger, isBallDown, isKeyShow,
 * isCatCanClick and mPeople.mState.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using UnityEngine.UI;
using Spine;

public class HVGameOne : LittleGameCtrlUIBase
{

    private GameObject m_btnBall;
    private GameObject m_btnBottomChestBL;
    private GameObject m_btnBottomChestBR;
    private GameObject m_btnBottomChestCL;
    private GameObject m_btnBottomChestCR;
    private GameObject m_btnBottomChestTL;
    private GameObject m_btnBottomChestTR;
    private GameObject m_btnBottomWindow;
    private GameObject m_btnClock;
    private GameObject m_btnDoorbell;
    private GameObject m_btnDoorFirst;
    private GameObject m_btnDoorLocked;
    private GameObject m_btnDoorMiddle;
    private GameObject m_btnDoorMiddle_Up;
    private GameObject m_btnDownLittleChest;
    private GameObject m_btnUpChestBottom;
    private GameObject m_btnUpChestTop;
    private GameObject m_btnPhone;
    private GameObject m_btnPhoto;
    private GameObject m_btnTopWindow;
    private GameObject m_btnUpChestBottomL;
    private GameObject m_btnUpChestBottomR;
    private GameObject m_btnUpChestTopL;
    private GameObject m_btnUpChestTopR;
    private GameObject m_btnLightBottomR;
    private GameObject m_btnLightBottomL;
    private GameObject m_btnLightTop;

    /// <summary>
    /// StartStory reads entries 0 to 5 in order. Entry 5 is the spot on floor 2 that he jumps to,
    /// and SkipStartStory reuses it.
    /// </summary>
    public Vector2[] storyPosXArry;//开始播放故事时老人的跳转的位置

    public HVGamePeopleCtrl mPeople;
    public HVGamePetCtrl mCat;
    /// <summary>
    /// Stays false through Init, the opening story, the memory scene and the end story. Every click
    /// handler returns at once while it is false.
    /// </summary>
    private bool canClick = false;//控制是否可以点击
    /// <summary>
    /// Set false while the cat is off on its task (StartPetTriggerObj) and back to true only when
    /// StartPetBack finishes.
    /// </summary>
    private bool isCatCanClick = true;//控制是否可以操控猫

    /// <summary>
    /// Patrol endpoints. LoopWalk uses entries 0 and 1 when the man is on floor 1 (hlv 1) and
    /// entries 2 and 3 otherwise.
    /// </summary>
    public RectTransform[] posXArry;
    /// <summary>
    /// The two ends of the current patrol. They are rewritten on each SetPeopleLoopWalkInTwoPoint
    /// call and read by CheckLoopWalkNext.
    /// </summary>
    private Vector2[] loopPos;

    private Transform mDoorPointsRoot;//门的跳转点的父节点
    /// <summary>
    /// Keyed by HvPairDoorInfo.id. Filled once in Init.
    /// </summary>
    private Dictionary<int, HvPairDoorInfo> mPairDoorsDic;//门跳转配对设置信息

    /// <summary>
    /// Tasks waiting while the man is busy. AddWillTrigger keeps each trigger in it at most once,
    /// and OnOneTriggerFinish removes finished tasks and picks the next one.
    /// </summary>
    public List<HvTriggerObj> willTrigger;
    /// <summary>
    /// The trigger CheckTriggerObj is currently handling. OnOneTriggerFinish sets it back to null.
    /// The doorbell and click handlers compare against it so they neither re-queue nor interrupt
    /// the running task.
    /// </summary>
    private HvTriggerObj nowTrigger;

    /// <summary>
    /// True from the ball click until the ball task finishes. While true, further ball clicks are
    /// ignored and the top-left chest no longer toggles the ball's visibility.
    /// </summary>
    private bool isBallDown;//控制球是否已经按下来了
    /// <summary>
    /// Captured in Init so the ball can be put back after its task.
    /// </summary>
    private Vector2 ballOldPos;
    private Vector2 catOldPos;//猫的初始位置

    private bool isKeyShow = false;//是否现在猫身上正背着的是钥匙
    /// <summary>
    /// The key prop. The doorbell sends the man to it instead of to the doorbell when isKeyShow is
    /// true, and finishing it with the key shown starts the end story.
    /// </summary>
    private HvTriggerObj keyTriObj;
    /// <summary>
    /// Must run before StartGame: every handler and coroutine below relies on the references,
    /// listeners and door table set up here.
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Inspector-assigned controllers win. A path lookup is only the fallback, and both
        // controllers are initialised before any handler can reach them.
        if (mPeople == null) mPeople = GetComponent<HVGamePeopleCtrl>("DragRoot/Viewport/Content/old");
        if (mCat == null) mCat = GetComponent<HVGamePetCtrl>("DragRoot/Viewport/Content/cat");
        mPeople.Init();
        mCat.Init();

        m_btnBall = this.GetGameObject("DragRoot/Viewport/Content/BtnBall");
        m_btnBottomChestBL = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BottomChest/BtnBottomChestBL");
        m_btnBottomChestBR = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BottomChest/BtnBottomChestBR");
        m_btnBottomChestCL = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BottomChest/BtnBottomChestCL");
        m_btnBottomChestCR = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BottomChest/BtnBottomChestCR");
        m_btnBottomChestTL = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BottomChest/BtnBottomChestTL");
        m_btnBottomChestTR = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BottomChest/BtnBottomChestTR");
        m_btnBottomWindow = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BtnBottomWindow");
        m_btnClock = this.GetGameObject("DragRoot/Viewport/Content/Top/LittleChest/BtnClock");
        m_btnDoorbell = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BtnDoorbell");
        m_btnDoorFirst = this.GetGameObject("DragRoot/Viewport/Content/BtnDoorFirst");
        m_btnDoorLocked = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BtnDoorLocked");
        m_btnDoorMiddle = this.GetGameObject("DragRoot/Viewport/Content/BtnDoorMiddle");
        m_btnDoorMiddle_Up = this.GetGameObject("DragRoot/Viewport/Content/BtnDoorMiddle_Up");
        m_btnDownLittleChest = this.GetGameObject("DragRoot/Viewport/Content/Bottom/DownLittleChest/BtnDownLittleChest");
        m_btnPhone = this.GetGameObject("DragRoot/Viewport/Content/Bottom/DownLittleChest/BtnPhone");
        m_btnPhoto = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BtnPhoto");
        m_btnUpChestBottom = this.GetGameObject("DragRoot/Viewport/Content/Top/UpLittleChest/BtnUpChestBottom");
        m_btnUpChestTop = this.GetGameObject("DragRoot/Viewport/Content/Top/UpLittleChest/BtnUpChestTop");
        m_btnTopWindow = this.GetGameObject("DragRoot/Viewport/Content/Top/BtnTopWindow");
        m_btnUpChestBottomL = this.GetGameObject("DragRoot/Viewport/Content/Top/UpChest/BtnUpChestBottomL");
        m_btnUpChestBottomR = this.GetGameObject("DragRoot/Viewport/Content/Top/UpChest/BtnUpChestBottomR");
        m_btnUpChestTopL = this.GetGameObject("DragRoot/Viewport/Content/Top/UpChest/BtnUpChestTopL");
        m_btnUpChestTopR = this.GetGameObject("DragRoot/Viewport/Content/Top/UpChest/BtnUpChestTopR");
        m_btnLightBottomR = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BtnLightBottomR");
        m_btnLightBottomL = this.GetGameObject("DragRoot/Viewport/Content/Bottom/BtnLightBottomL");
        m_btnLightTop = this.GetGameObject("DragRoot/Viewport/Content/Top/BtnLightTop");

        // These three props become tasks for the man: they run immediately or are queued through
        // OnTriggerBtnClick.
        UIEventListener.Get(m_btnPhone).onClick += OnTriggerBtnClick;
        UIEventListener.Get(m_btnPhoto).onClick += OnTriggerBtnClick;
        UIEventListener.Get(m_btnClock).onClick += OnTriggerBtnClick;

        // OnEventListener tells these apart by object identity, so each gets its own branch there.
        UIEventListener.Get(m_btnBall).onClick += OnEventListener;
        UIEventListener.Get(m_btnBottomChestTL).onClick += OnEventListener;
        UIEventListener.Get(mCat.gameObject).onClick += OnEventListener;
        UIEventListener.Get(m_btnDoorbell).onClick += OnEventListener;
        UIEventListener.Get(m_btnLightBottomR).onClick += OnEventListener;
        UIEventListener.Get(m_btnLightBottomL).onClick += OnEventListener;
        UIEventListener.Get(m_btnLightTop).onClick += OnEventListener;
        UIEventListener.Get(m_btnBottomWindow).onClick += OnEventListener;
        UIEventListener.Get(m_btnTopWindow).onClick += OnEventListener;

        // Plain open/close toggles with sound. The top-left bottom chest is missing from this
        // group because OnEventListener toggles it itself.
        UIEventListener.Get(m_btnUpChestTopL).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnUpChestTopR).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnUpChestBottomL).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnUpChestBottomR).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnUpChestTop).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnUpChestBottom).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnBottomChestBL).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnBottomChestBR).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnBottomChestCL).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnBottomChestCR).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnBottomChestTR).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnDownLittleChest).onClick += OnStateSwitchClick;

        // The ball stays hidden until the top-left chest is switched to the state that reveals it
        // (see OnEventListener).
        m_btnBall.SetActive(false);
        // Both start positions are read here, before any tween has moved the ball or the cat.
        ballOldPos = m_btnBall.GetComponent<RectTransform>().anchoredPosition;
        catOldPos = mCat.GetComponent<RectTransform>().anchoredPosition;
        keyTriObj = GetComponent<HvTriggerObj>("DragRoot/Viewport/Content/Bottom/key");

        // Clicks stay blocked until the opening story or SkipStartStory turns them on.
        canClick = false;

        loopPos = new Vector2[2];
        mPairDoorsDic = new Dictionary<int, HvPairDoorInfo>();
        mDoorPointsRoot = GetTransform("DragRoot/Viewport/Content/DoorPoints");
        HvPairDoorInfo[] doorInfos = mDoorPointsRoot.GetComponentsInChildren<HvPairDoorInfo>();
        // If two doors share an id, only the first one found is kept, so GoPairDoorMove always
        // resolves an id to that one.
        foreach (var info in doorInfos)
        {
            if (!mPairDoorsDic.ContainsKey(info.id))
            {
                mPairDoorsDic.Add(info.id, info);
            }
        }

        willTrigger = new List<HvTriggerObj>();

    }

    public override void StartGame()
    {
        base.StartGame();

        //播放开场故事
        StartCoroutine("StartStory");
    }

    /// <summary>
    /// Each step starts a move, then waits the move's computed time plus a small margin instead of
    /// waiting on the tween. Callbacks set on the tweens handle arrival animations. The lock panel
    /// blocks input until the last step.
    /// </summary>
    public IEnumerator StartStory()
    {
        MSingleton<UIManager>.Ins.Open(PanelName.LockPanel);//进行游戏开始阻断
        Vector2 target = storyPosXArry[0];
        float time = mPeople.GetMoveNeedTime(target);
        Tweener tween = mPeople.Move(target, string.Empty);
        // A 0.2 s margin after the computed move time lets the tween land before the next step
        // starts.
        yield return new WaitForSeconds(time + 0.2f);

        mPeople.PlayAnimNow("idle", true);

        /*在酒店房门口问问题*/
        StateSwitchObj firstDoorSwitch = m_btnDoorFirst.GetComponent<StateSwitchObj>();
        // The first door is held in its false state while he walks in and is set back to true in
        // the arrival callback below.
        firstDoorSwitch.ChangeState(false, false);

        //走进屋里
        target = storyPosXArry[1];
        time = mPeople.GetMoveNeedTime(target);
        tween = mPeople.Move(target);
        tween.onComplete = () =>
        {
            mPeople.ChangeForward(false);
            mPeople.PlayAnimNow("idle", true);
            firstDoorSwitch.ChangeState(true, false);
        };
        //醒来
        mCat.mSpine.AnimationState.SetAnimation(0, "awaken", false).Complete += delegate
        {
            mCat.PlayAnimNow("idle", true);
        };

        yield return new WaitForSeconds(time + 0.2f);

        // Fetched before the tween, so the completion callback below shows it when he arrives.
        string chatStr = MSingleton<LanguageManger>.Ins.GetText(110);
        /*找猫*/
        target = storyPosXArry[2];
        time = mPeople.GetMoveNeedTime(target);
        tween = mPeople.Move(target);
        // On arrival he speaks, and the cat goes back through "sleep" into the looping "sleeploop"
        // it keeps until a task wakes it.
        tween.onComplete = () =>
        {
            mPeople.ShowChat(chatStr);
            mPeople.PlayAnimNow("idle", true);
            mCat.mSpine.AnimationState.SetAnimation(0, "sleep", false).Complete += delegate
      {
          mCat.PlayAnimNow("sleeploop", true);
      };
        };

        // The 2 s margin keeps the chat visible for a moment before it is hidden.
        yield return new WaitForSeconds(time + 2f);
        mPeople.HideChat();

        /*回头的过程中无意间看到了电话的存在*/
        target = storyPosXArry[3];
        time = mPeople.GetMoveNeedTime(target);
        tween = mPeople.Move(target);
        tween.onComplete = () =>
        {
            // The callback reuses chatStr, so the text is only fetched when he arrives at this
            // spot.
            chatStr = MSingleton<LanguageManger>.Ins.GetText(111);
            mPeople.ShowChat(chatStr);
            mPeople.PlayAnimNow("idle", true);
        };
        yield return new WaitForSeconds(time + 2f);
        mPeople.HideChat();

        /*老人走到门口 门意外被触发了 在不知道是谁按的情况下老人一脸懵逼的跑走了*/
        StateSwitchObj door1Switch = m_btnDoorMiddle.GetComponent<StateSwitchObj>();
        StateSwitchObj door2Switch = m_btnDoorMiddle_Up.GetComponent<StateSwitchObj>();
        target = storyPosXArry[4];
        time = mPeople.GetMoveNeedTime(target);
        tween = mPeople.Move(target);
        // Both middle doors (lower and upper half) switch to false together when he reaches them,
        // and both are set back 0.2 s after the jump below.
        tween.onComplete = () =>
        {
            door1Switch.ChangeState(false, false); ;
            door2Switch.ChangeState(false, false);
        };

        yield return new WaitForSeconds(time + 0.2f);
        /*老人跑到2楼 此处没有播放动画 用的直接瞬移来的效果*/
        mPeople.GetComponent<RectTransform>().anchoredPosition = storyPosXArry[5];
        mPeople.hlv = 2;

        yield return new WaitForSeconds(0.2f);
        door1Switch.ChangeState(true, false);
        door2Switch.ChangeState(true, false);

        yield return new WaitForSeconds(0.1f);
        // The patrol between posXArry entries 2 and 3 is the idle behaviour the rest of the level
        // returns to.
        SetPeopleLoopWalkInTwoPoint(posXArry[2].anchoredPosition, posXArry[3].anchoredPosition);

        // Clicks open only after the story has placed everything, just before the lock panel
        // closes.
        canClick = true;

        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel, false);

    }

    void Update()
    {
    }

    /// <summary>
    /// 跳过开场故事
    /// </summary>
    public void SkipStartStory()
    {
        CleanAll();

        StateSwitchObj door1Switch = m_btnDoorMiddle.GetComponent<StateSwitchObj>();
        StateSwitchObj door2Switch = m_btnDoorMiddle_Up.GetComponent<StateSwitchObj>();
        door1Switch.ChangeState(true, false);
        door2Switch.ChangeState(true, false);

        mPeople.GetComponent<RectTransform>().anchoredPosition = storyPosXArry[5];
        mPeople.hlv = 2;

        SetPeopleLoopWalkInTwoPoint(posXArry[2].anchoredPosition, posXArry[3].anchoredPosition);

        canClick = true;

        mCat.PlayAnimNow("sleeploop", true);

        m_btnDoorFirst.GetComponent<StateSwitchObj>().ChangeState(true, false);

        //停止聊天
        mPeople.HideChat();

        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel, false);
    }

    /// <summary>
    /// 设置老人在两点之间来回走
    /// </summary>
    /// <param name="one"></param>
    /// <param name="two"></param>
    public void SetPeopleLoopWalkInTwoPoint(Vector2 one, Vector2 two)
    {
        mPeople.mState = HVGamePeopleCtrl.PeopleState.InLoopWalk;
        loopPos[0] = one;
        loopPos[1] = two;
        Tweener tween = mPeople.Move(one);
        tween.onComplete = CheckLoopWalkNext;
    }

    /// <summary>
    /// Heads for the endpoint he is not standing at. Example: at (100,0) with ends (100,0) and
    /// (400,0), oneDis is 0 and twoDis is 300, so the target is (400,0). Equal distances pick
    /// loopPos[0]. Once CheckTriggerObj sets InTask, the next arrival ends the chain.
    /// </summary>
    private void CheckLoopWalkNext()
    {
        if (mPeople.mState == HVGamePeopleCtrl.PeopleState.InLoopWalk)
        {
            float oneDis = Vector2.Distance(mPeople.mRt.anchoredPosition, loopPos[0]);
            float twoDis = Vector2.Distance(mPeople.mRt.anchoredPosition, loopPos[1]);
            // The target goes into nowTargetPos, which the parameterless Move call below then
            // uses.
            mPeople.nowTargetPos = oneDis < twoDis ? loopPos[1] : loopPos[0];
            Tweener tween = mPeople.Move();
            tween.onComplete = CheckLoopWalkNext;
        }
    }

    /// <summary>
    /// Looks up the door by id (the id must be in mPairDoorsDic), picks which door of the pair to
    /// enter, walks there, and swings both doors. The man is then hidden for 0.2 s, moved to the
    /// paired door's position, shown again, and the doors are swung back.
    /// </summary>
    public IEnumerator GoPairDoorMove(int doorId)
    {
        HvPairDoorInfo door = mPairDoorsDic[doorId];
        door = CheckPairDoorMoveStartDoor(door);
        if (door == null)
        {
            Debug.Log("检索不出初始门，请确认各门信息是否正确！");
            yield return null;
        }

        //跳转过去执行一次传送
        Vector2 target = door.mRctTrans.anchoredPosition;
        float time = mPeople.GetMoveNeedTime(target);
        Tweener tweener = mPeople.Move(target);
        tweener.onComplete = delegate
        {
            mPeople.PlayAnimNow("idle", true);
        };
        yield return new WaitForSeconds(time + 0.2f);

        door.mdoorStateSwitch.ChangeState(false, false);
        door.mPairDoor.mdoorStateSwitch.ChangeState(false, false);
        mPeople.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        mPeople.mRt.anchoredPosition = door.mPairDoor.mRctTrans.anchoredPosition;
        mPeople.gameObject.SetActive(true);
        // Passes the paired door to CloneStorey after he appears on the other side.
        mPeople.CloneStorey(door.mPairDoor);

        yield return new WaitForSeconds(0.2f);
        door.mdoorStateSwitch.ChangeState(true, false);
        door.mPairDoor.mdoorStateSwitch.ChangeState(true, false);
        yield return new WaitForSeconds(0.1f);

    }

    /// <summary>
    /// Returns the door of the pair nearest the man. Doors on different floors (hlv) compare on y
    /// and doors on the same floor compare on x. Example: man y -300, door one y -320, door two y
    /// 200 gives 20 against 500, so door one is returned. Ties return the paired door. It returns
    /// null when there is no pair or both doors share hlv and wlv.
    /// </summary>
    private HvPairDoorInfo CheckPairDoorMoveStartDoor(HvPairDoorInfo info)
    {
        if (info == null || info.mPairDoor == null)
        {
            return null;
        }
        HvPairDoorInfo one = info;
        HvPairDoorInfo two = info.mPairDoor;

        if (one.hlv != two.hlv)
        {
            float oneOffY = Mathf.Abs(mPeople.mRt.anchoredPosition.y - one.mRctTrans.anchoredPosition.y);
            float twoOffY = Mathf.Abs(mPeople.mRt.anchoredPosition.y - two.mRctTrans.anchoredPosition.y);
            if (oneOffY < twoOffY)
            {
                return one;
            }
            else
            {
                return two;
            }
        }
        else
        {
            if (one.wlv != two.wlv)
            {

                float oneOffX = Mathf.Abs(mPeople.mRt.anchoredPosition.x - one.mRctTrans.anchoredPosition.x);
                float twoOffX = Mathf.Abs(mPeople.mRt.anchoredPosition.x - two.mRctTrans.anchoredPosition.x);
                if (oneOffX < twoOffX)
                {
                    return one;
                }
                else
                {
                    return two;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 点击会触发老人任务的按钮
    /// </summary>
    /// <param name="obj"></param>
    public void OnTriggerBtnClick(GameObject obj)
    {
        if (!canClick) return;

        
        if (obj.gameObject == m_btnClock)
        {
            MSingleton<AudioManager>.Ins.PlaySoundWithObj(m_btnClock, AudioName.hv1clock);
        }
        else if (obj.gameObject == m_btnPhone)
        {
            MSingleton<AudioManager>.Ins.PlaySoundWithObj(m_btnPhone, AudioName.hv1phone);
        }

        HvTriggerObj triObj = obj.GetComponent<HvTriggerObj>();
        // After the first completed visit (mCount above 0), clicking the photo only opens the
        // story panel with text 112 and never sends the man again.
        if (obj == m_btnPhoto)
        {
            //老人第二次交互到这个地方的话执行缅怀剧情
            if (triObj.mCount > 0)
            {
                MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(112), false, true);
                return;
            }
            else
            {
                Animator anim = obj.GetComponent<Animator>();
                // The photo sound plays only while the photo's animator is in "idle".
                if (anim.GetCurrentAnimatorStateInfo(0).IsName("idle"))
                {
                    MSingleton<AudioManager>.Ins.PlaySound(AudioName.hv1photo);
                }
            }
        }

        triObj.ShowTrigger();//点击交互时老人身上的提示点消失

        // While a task runs, the new trigger waits in willTrigger. OnOneTriggerFinish starts it
        // later.
        if (mPeople.mState != HVGamePeopleCtrl.PeopleState.InTask)
        {
            Debug.Log("触发了" + obj.gameObject.name);
            StartCoroutine(CheckTriggerObj(triObj));
        }
        else
        {
            if (nowTrigger != triObj)
            {
                AddWillTrigger(triObj);
                Debug.Log("触发了" + obj.gameObject.name);
            }
        }
    }

    /// <summary>
    /// 按下来的球需要判断是否将老人吸引过去，当老人不处于可触发状态则不做任何处理
    /// </summary>
    public void OnEventListener(GameObject obj)
    {
        if (!canClick) return;

        if (obj == m_btnDoorbell)
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.doorbell);
            HvTriggerObj triObj = obj.GetComponent<HvTriggerObj>();
            if (nowTrigger == triObj) return;
            // The doorbell only works on his floor. From the other floor the story panel opens
            // with text 113.
            if (mPeople.hlv == triObj.hlv)
            {
                // The doorbell may interrupt only the ball or clock task, or no task.
                // StopAllCoroutines also ends any queued LoopWalk, the current task coroutine and
                // the cat's coroutines on this component.
                if (nowTrigger == null || nowTrigger.gameObject == m_btnBall || nowTrigger.gameObject == m_btnClock)
                {
                    if (nowTrigger != null)
                    {
                        StopAllCoroutines();
                    }
                    // With the key on the cat, the bell sends him to the key prop, whose
                    // completion starts the end story.
                    if (!isKeyShow)
                    {
                        StartCoroutine(CheckTriggerObj(triObj));
                    }
                    else
                    {
                        StartCoroutine(CheckTriggerObj(keyTriObj));
                    }
                }

            }
            else
            {
                MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(113), false, true);
            }

        }
        else if (obj == m_btnBottomChestTL)
        {
            // The chest cannot be toggled while the ball task is running.
            if (nowTrigger != null && nowTrigger.gameObject == m_btnBall) return;
            OnStateSwitchClick(obj);
            StateSwitchObj stateSwitch = obj.GetComponent<StateSwitchObj>();
            // Before the ball has been clicked, its visibility follows the chest: hidden when the
            // chest's Show is true and shown when it is false.
            if (!isBallDown)
            {
                if (stateSwitch.Show)
                {
                    m_btnBall.SetActive(false);
                }
                else
                {
                    m_btnBall.SetActive(true);
                }
            }
        }
        else if (obj == m_btnBall)
        {
            // Only the first click counts until OnOneTriggerFinish resets isBallDown. The task
            // itself starts after AfterBallMove's 1.1 s delay.
            if (isBallDown) return;
            HvTriggerObj triObj = obj.GetComponent<HvTriggerObj>();
            isBallDown = true;
            triObj.ShowTrigger();
            StartCoroutine(AfterBallMove(triObj));
        }
        else if (obj == mCat.gameObject)
        {
            if (!isCatCanClick) return;
            mCat.ShowChat();
            // Shows the cat's chat and hides it again after 2 s through a timer on the cat object.
            TimerBehaviour timer = TimerBehaviour.AddTimer(mCat.gameObject);
            timer.StartTimer(2, null, mCat.HideChat);
        }
        else if (obj == m_btnLightTop || obj == m_btnLightBottomL || obj == m_btnLightBottomR)
        {
            Animator anim = obj.GetComponent<Animator>();
            // Restarts "play" only when it is not already playing, so repeated clicks don't reset
            // the animation.
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("play"))
            {
                obj.GetComponent<Animator>().Play("play");
            }
        }
        else if (obj == m_btnTopWindow || obj == m_btnBottomWindow)
        {
            // The curtain child's "click" trigger fires only from "idle" or "idle1", so clicks
            // during its animation don't stack triggers.
            Animator anim = obj.transform.Find("chuanglian").GetComponent<Animator>();
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.IsName("idle") || info.IsName("idle1"))
            {
                anim.SetTrigger("click");
            }
        }
    }

    /// <summary>
    /// Flips the switch, then picks the on/off sound from the new state.
    /// </summary>
    public void OnStateSwitchClick(GameObject obj)
    {
        if (!canClick) return;
        StateSwitchObj stateObj = obj.GetComponent<StateSwitchObj>();
        stateObj.ChangeState(!stateObj.Show, false);
        if (stateObj.Show)
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOn);
        }
        else
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.boxOff);
        }
    }

    /// <summary>
    /// 开始在两个点之间来回走
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoopWalk()
    {
        yield return new WaitForSeconds(1f);
        if (mPeople.hlv == 1)
        {
            SetPeopleLoopWalkInTwoPoint(posXArry[0].anchoredPosition, posXArry[1].anchoredPosition);
        }
        else
        {
            SetPeopleLoopWalkInTwoPoint(posXArry[2].anchoredPosition, posXArry[3].anchoredPosition);
        }
    }




    /// <summary>
    /// 触发触发者的功能，显示emoji 走过去 走回来 并完成任务
    /// </summary>
    /// <param name="trigger"></param>
    /// <param name="showEmoji"></param>
    /// <returns></returns>
    private IEnumerator CheckTriggerObj(HvTriggerObj trigger, bool showEmoji = true)
    {
        nowTrigger = trigger;
        mPeople.mState = HVGamePeopleCtrl.PeopleState.InTask;
        StopCoroutine("LoopWalk");
        mPeople.StopMove();
        if (showEmoji)
        {
            mPeople.ShowEmoji(0);
            mPeople.PlayAnimNow("idle", true);
            yield return new WaitForSeconds(1f);
            mPeople.HideEmoji();
        }

        if (mPeople.hlv != trigger.hlv)
        {
            // Floor changes always go through door pair id 1. The task waits until that nested
            // coroutine finishes.
            yield return StartCoroutine(GoPairDoorMove(1));
        }
        if (trigger.gameObject == m_btnPhoto)
        {
            // He turns toward the photo, and equal x keeps his current facing. The surprise
            // animation replaces the arrival emoji, so showEmoji is cleared.
            if (trigger.mTriggerPos.x > mPeople.mRt.anchoredPosition.x)
            {
                mPeople.ChangeForward(false);
            }
            else if (trigger.mTriggerPos.x < mPeople.mRt.anchoredPosition.x)
            {
                mPeople.ChangeForward(true);
            }
            string animName = "surpris1";
            float animTime = mPeople.mSpine.AnimationState.Data.SkeletonData.FindAnimation(animName).Duration;
            mPeople.PlayAnimNow(animName);
            yield return new WaitForSeconds(animTime);
            showEmoji = false;
        }
        //老人走过去
        float time = mPeople.GetMoveNeedTime(trigger.mTriggerPos);
        Tweener tween = mPeople.Move(trigger.mTriggerPos);
        tween.onComplete = () =>
        {
            mPeople.PlayAnimNow("idle", true);
        };
        // Unlike the story, this wait has no margin: it is exactly the computed move time.
        yield return new WaitForSeconds(time);

        //老人到达交互目标点后显示感叹号emoji
        if (showEmoji)
        {
            mPeople.ShowEmoji(1);
            yield return new WaitForSeconds(1f);
            mPeople.HideEmoji();
        }

        trigger.Reset();

        OnOneTriggerFinish(trigger);

    }

    /// <summary>
    /// Counts the visit, frees nowTrigger, runs the side effects for the ball, clock, key or photo,
    /// then sets the man to Idle and picks the next task or returns to patrolling.
    /// </summary>
    private void OnOneTriggerFinish(HvTriggerObj trigger)
    {
        trigger.mCount++;
        nowTrigger = null;
        //回来 这个地方如果触发者是球 需要做很多逻辑 逻辑分两种要先判断自己是不是背着钥匙回来的
        if (trigger.gameObject == m_btnBall)
        {
            m_btnBall.SetActive(false);
            m_btnBall.GetComponent<RectTransform>().anchoredPosition = ballOldPos;
            m_btnBottomChestTL.GetComponent<StateSwitchObj>().ChangeState(true, false);
            m_btnBottomChestTR.GetComponent<StateSwitchObj>().ChangeState(true, false);
            isBallDown = false;
            if (!isCatCanClick)
            {
                StopCoroutine("StartPetTriggerObj");
                StartCoroutine("StartPetBack");
            }
        }
        else if (trigger.gameObject == m_btnClock)
        {
            // Finishing the clock while the ball is down and the cat is free starts the cat's
            // task.
            if (isBallDown && isCatCanClick)
            {
                StartCoroutine("StartPetTriggerObj");
            }
        }
        //这个地方是猫和钥匙交互的时候 会执行钥匙交互的任务 任务另外处理了 这块写完之后 关卡结束
        else if (trigger == keyTriObj)
        {
            // The key task ends the level only while the cat holds the key. It returns early,
            // leaving the state InTask so nothing else starts.
            if (isKeyShow)
            {
                CleanAll();
                StartCoroutine("StartEndStory");
                return;
            }

        }
        else if (trigger.gameObject == m_btnPhoto)
        {
            // First visit: the count goes 0 to 1, so StartMemory runs and calls back here. The
            // count is then 2, and this time the code falls through to normal queue handling.
            if (trigger.mCount <= 1)
            {
                StartCoroutine(StartMemory(trigger));
                return;
            }
        }
        mPeople.mState = HVGamePeopleCtrl.PeopleState.Idle;

        if (willTrigger.Contains(trigger))
        {
            willTrigger.Remove(trigger);
        }
        // The next task is the queue head unless it is the ball. A ball alone in the queue runs
        // only when it is on his floor and otherwise leaves him patrolling. With more queued,
        // entry 1 runs first and the ball keeps waiting.
        if (willTrigger.Count > 0)
        {
            if (willTrigger[0].gameObject != m_btnBall)
            {
                StartCoroutine(CheckTriggerObj(willTrigger[0]));
            }
            else
            {
                if (willTrigger.Count == 1)
                {
                    if (willTrigger[0].hlv == mPeople.hlv)
                    {
                        StartCoroutine(CheckTriggerObj(willTrigger[0]));
                    }
                    else
                    {
                        StartCoroutine("LoopWalk");
                    }
                }
                else
                {
                    StartCoroutine(CheckTriggerObj(willTrigger[1]));
                }
            }
        }
        else
        {
            StartCoroutine("LoopWalk");
        }
    }

    /// <summary>
    /// Blocks input for 4 s with the crying loop, then resumes through OnOneTriggerFinish, which
    /// counts this visit a second time.
    /// </summary>
    private IEnumerator StartMemory(HvTriggerObj trigger)
    {
        MSingleton<UIManager>.Ins.Open(PanelName.LockPanel);
        mPeople.mState = HVGamePeopleCtrl.PeopleState.InTask;
        canClick = false;
        mPeople.ShowChat(MSingleton<LanguageManger>.Ins.GetText(114));
        mPeople.PlayAnimNow("cry_loop", true);
        yield return new WaitForSeconds(4f);
        canClick = true;
        mPeople.HideChat();

        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel, false);
        OnOneTriggerFinish(trigger);
    }

    /// <summary>
    /// The 1.1 s wait gives the ball time to drop. The ball task is then queued if the man is busy,
    /// run if he is on the ball's floor, or queued while the cat is sent instead.
    /// </summary>
    IEnumerator AfterBallMove(HvTriggerObj trigger)
    {
        yield return new WaitForSeconds(1.1f);
        if (mPeople.mState == HVGamePeopleCtrl.PeopleState.InTask)
        {
            AddWillTrigger(trigger);
        }
        else
        {
            if (mPeople.hlv == trigger.hlv)
            {
                StartCoroutine(CheckTriggerObj(trigger));
            }
            else
            {
                AddWillTrigger(trigger);
                StartCoroutine("StartPetTriggerObj");
            }
        }

    }

    /// <summary>
    /// 帮助猫执行任务
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartPetTriggerObj()
    {
        isCatCanClick = false;
        float time = mCat.mSpine.AnimationState.Data.SkeletonData.FindAnimation("wakeup").Duration;
        mCat.mSpine.AnimationState.SetAnimation(0, "wakeup", false);
        yield return new WaitForSeconds(time);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.catVoice);
        HvTriggerObj trigger = mCat.GetComponent<HvTriggerObj>();
        time = mCat.GetMoveNeedTime(trigger.mTriggerPos);
        mCat.Move(trigger.mTriggerPos, "run");
        isKeyShow = true;
        yield return new WaitForSeconds(time);
        mCat.PlayAnimNow("play", true);
        Animator ballAnim = m_btnBall.GetComponent<Animator>();
        ballAnim.SetTrigger("play");
    }

    /// <summary>
    /// 猫执行任务结束后回到原位
    /// </summary>
    private IEnumerator StartPetBack()
    {
        float time = mCat.GetMoveNeedTime(catOldPos);
        Tweener tween = mCat.Move(catOldPos);
        tween.onComplete += () =>
          {
              mCat.ChangeForward(true);
              mCat.PlayAnimNow("sleep", false);
          };
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.catVoice);
        yield return new WaitForSeconds(time);
        time = mCat.mSpine.AnimationState.Data.SkeletonData.FindAnimation("sleep").Duration;
        yield return new WaitForSeconds(time);

        isKeyShow = false;
        mCat.PlayAnimNow("sleeploop", true);
        isCatCanClick = true;
    }

    /// <summary>
    /// With input locked, hides the key and walks the man to the locked door without emojis. He
    /// then vanishes behind the door, gets the arm item region swapped in, reappears facing the
    /// other way, and the level is won.
    /// </summary>
    private IEnumerator StartEndStory()
    {
        MSingleton<UIManager>.Ins.Open(PanelName.LockPanel);
        canClick = false;
        yield return new WaitForSeconds(0.2f);
        keyTriObj.gameObject.SetActive(false);
        HvTriggerObj trigger = m_btnDoorLocked.GetComponent<HvTriggerObj>();
        StateSwitchObj stateSwitch = m_btnDoorLocked.GetComponent<StateSwitchObj>();
        // The nested task ends in OnOneTriggerFinish, which starts LoopWalk because the queue was
        // emptied by CleanAll. It is stopped on the next line, inside its 1 s delay.
        yield return StartCoroutine(CheckTriggerObj(trigger, false));
        StopCoroutine("LoopWalk");
        mPeople.PlayAnimNow("idle", true);

        yield return new WaitForSeconds(.5f);
        stateSwitch.ChangeState(false, false);
        yield return new WaitForSeconds(.5f);
        mPeople.gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        SpineChangeSkin2D spine = mPeople.GetComponent<SpineChangeSkin2D>();
        SlotRegionPair pair = new SlotRegionPair();
        pair.slot = "arm_r_item";
        pair.region = "arm_r_item_001";
        spine.ChangeSkin(pair);
        mPeople.gameObject.SetActive(true);
        mPeople.ChangeForward(false);
        yield return new WaitForSeconds(.5f);
        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel, false);
        FinishedGame(true);
    }

    /// <summary>
    /// The membership check keeps each trigger in the queue at most once, so repeated clicks on a
    /// busy man don't pile up.
    /// </summary>
    private void AddWillTrigger(HvTriggerObj obj)
    {
        if (!willTrigger.Contains(obj))
        {
            willTrigger.Add(obj);
        }
    }

    /// <summary>
    /// Clicks are turned off and all coroutines and tweens cleared before the base class handles
    /// the result.
    /// </summary>
    public override void FinishedGame(bool win)
    {
        canClick = false;
        CleanAll();
        base.FinishedGame(win);
        if (win)
        {
            Debug.LogWarning("游戏完成！");
        }
        else
        {
            Debug.LogWarning("时间用尽！");
        }
    }

    /// <summary>
    /// Empties the queue, stops every coroutine on this component, and kills every running DOTween
    /// tween, so pending completion callbacks such as CheckLoopWalkNext no longer run.
    /// </summary>
    private void CleanAll()
    {
        willTrigger.Clear();
        StopAllCoroutines();
        DOTween.KillAll();
    }

}

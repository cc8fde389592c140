/*
 * Runs a two-floor scene in which the player clicks props and a walking character reacts to them
 * one task at a time, while a pet mouse is lured between floors by dropped food. Clicks arrive
 * through OnTriggerBtnClick or OnEventListener. These either start a task at once through
 * CheckTriggerObj or add it to willTrigger. StartCheckTriggerObj then walks the character to the
 * prop, through a pair of doors when the floors differ, and OnOneTriggerFinish takes the next
 * queued task or resumes LoopWalk. FixedUpdate polls CheckMouseShouldDo while needCheckMouse is
 * set, and the mouse coroutines report back through mAnimalState. Init must run before StartGame
 * or SkipStartStory, and the game is won only through the gun, once the character is hurt and the
 * mouse holds the gold while shown in the basement.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UI.Cartoon;
using UI.WarmGuide;
using UnityEngine;

/// <summary>
/// 陌生访客（2）
/// </summary>
public class HVGameTwo : LittleGameCtrlUIBase
{
    /// <summary>
    /// 地下室底灯
    /// </summary>
    GameObject m_btnBottomLight;
    /// <summary>
    /// 饼干（森林）
    /// </summary>
    GameObject m_btnCookies;
    /// <summary>
    /// 甜甜圈
    /// </summary>
    GameObject m_btnDonut;
    /// <summary>
    /// 门铃
    /// </summary>
    GameObject m_btnDoorbell;
    /// <summary>
    /// 第一层门洞
    /// </summary>
    GameObject m_btnDoorFirst;
    /// <summary>
    /// 中层下层门（山洞1）
    /// </summary>
    GameObject m_btnDoorMiddle;
    /// <summary>
    /// 中层上层门（屋子2）
    /// </summary>
    GameObject m_btnDoorMiddle_Up;
    /// <summary>
    /// 邮件
    /// </summary>
    GameObject m_btnEmail;
    /// <summary>
    /// 枪
    /// </summary>
    GameObject m_btnGun;
    /// <summary>
    /// 头盔
    /// </summary>
    GameObject m_btnHelmet;
    /// <summary>
    /// 餐刀
    /// </summary>
    GameObject m_btnKnife;
    /// <summary>
    /// 海报（守则）
    /// </summary>
    GameObject m_btnPoster;
    /// <summary>
    /// 保险箱（保险箱在 报刊）
    /// </summary>
    GameObject m_btnSafeBox;
    /// <summary>
    /// 上层底灯
    /// </summary>
    GameObject m_btnTopLight;
    /// <summary>
    /// Both halves of the small chest are flipped by OnStateSwitchClick, which only toggles their
    /// StateSwitchObj and starts no task for the character.
    /// </summary>
    GameObject m_btnUpChestBottom;
    GameObject m_btnUpChestTop;
    /// <summary>
    /// 《陌生访客时代》
    /// </summary>
    UnityEngine.UI.Image m_imgEmail;
    /// <summary>
    /// 地下室耗子
    /// </summary>
    UnityEngine.UI.Image m_imgMouseShow;
    /// <summary>
    /// 森林耗子
    /// </summary>
    UnityEngine.UI.Image m_imgMouseShowTop;
    UnityEngine.UI.Image m_imgSurprise;
    /// <summary>
    /// 门铃响
    /// </summary>
    UnityEngine.UI.Image m_imgWhy;

    /// <summary>
    /// Read at indexes 0, 1 and 2 by StartEndStory as the police waypoints, so at least three
    /// entries are needed.
    /// </summary>
    public Vector2[] storyPosXArry;//结局插入点

    /// <summary>
    /// If left empty in the Inspector, Init looks the character up under the content root by path.
    /// </summary>
    public HVGamePeopleCtrl mPeople;

    /// <summary>
    /// Used only by the ending in StartEndStory; Init looks it up by path if it is not assigned.
    /// </summary>
    public HVGamePeopleCtrl mPolice;

    /// <summary>
    /// Set only around the door move in LoopWalk; while it is true, CheckTriggerObj queues new
    /// tasks instead of starting them, and a knife miss stops the door move.
    /// </summary>
    private bool isGoingUp;//正在楼层移动中....

    /// <summary>
    /// Once true, CheckTriggerObj ignores every task and OnOneTriggerFinish stops restarting
    /// LoopWalk, so the character stays where it fell; it also unlocks the gun ending and lets the
    /// basement light be clicked on the character's own floor.
    /// </summary>
    private bool isPeopleHurt;//主角被刺伤

    /// <summary>
    /// 耗子宠物
    /// </summary>
    public HVGamePetCtrl mAnimal;

    /// <summary>
    /// Written by the mouse coroutines; FixedUpdate skips polling while it is Run, and the gun
    /// ending requires ShowInBottom.
    /// </summary>
    public MouseState mAnimalState;//耗子状态，隐藏，移动中，已经出现

    /// <summary>
    /// Set the first time the mouse passes the safe box position while the safe is open, together
    /// with the skin change to "B"; it is one of the two gun ending conditions.
    /// </summary>
    private bool isMouseGetGold;//耗子已经赚到了财宝

    private bool isMouseShowInBot;//耗子是否已经有过一次在地下室出现

    /// <summary>
    /// While true, FixedUpdate calls CheckMouseShouldDo on every physics step; each branch there
    /// that starts a mouse run clears it, so the run is started only once.
    /// </summary>
    private bool needCheckMouse;//耗子路过触发

    /// <summary>
    /// Kept so the next hint fade can kill the previous one before starting.
    /// </summary>
    Tweener mouseShowTween;

    /// <summary>
    /// Start and end point of the cookie run, relative to topRoot.
    /// </summary>
    Vector2 animalOldPosTop;//森林的老位置

    /// <summary>
    /// Start and end point of the donut run, relative to bottomRoot.
    /// </summary>
    Vector2 animalOldPosBot;//地下室中的老位置

    Transform topRoot;

    Transform bottomRoot;

    /// <summary>
    /// Gates all three click handlers; false after Init, true from StartGame or SkipStartStory, and
    /// false again once the ending starts.
    /// </summary>
    bool canClick;//可以点击

    /// <summary>
    /// Entries 0 and 1 are the normal patrol ends and entries 2 and 3 the patrol used after
    /// skipping the intro, so at least four are needed.
    /// </summary>
    public RectTransform[] posXArry;//循环动画用到的坐标点

    /// <summary>
    /// The two patrol ends that CheckLoopWalkNext currently alternates between.
    /// </summary>
    private Vector2[] loopPos;

    Transform mDoorPointsRoot;

    /// <summary>
    /// Keyed by HvPairDoorInfo.id; if two doors share an id, only the first one returned by
    /// GetComponentsInChildren is kept.
    /// </summary>
    Dictionary<int, HvPairDoorInfo> mPairDoorsDic;//门成对信息集合

    /// <summary>
    /// Tasks always start from index 0, and additions skip entries already present, so each trigger
    /// appears at most once.
    /// </summary>
    public List<HvTriggerObj> willTrigger;//人的触发队列

    /// <summary>
    /// Food the mouse still has to visit; CheckMousNextWait looks only at the first entry.
    /// </summary>
    public List<HvTriggerObj> animalWillTrigger;//动物的触发队列

    /// <summary>
    /// Null while the character is free; StartCheckTriggerObj copies it at its start, so later
    /// changes don't redirect the walk in progress.
    /// </summary>
    HvTriggerObj nowTrigger = null;//当前任务

    /// <summary>
    /// StartCheckTriggerObj reads this with the indexer, which throws on a missing key, so an entry
    /// must exist before a task starts; CheckTriggerObj always adds one.
    /// </summary>
    Dictionary<HvTriggerObj, bool> emojiShowDic;//是否播放疑问表情

    /// <summary>
    /// 饼干
    /// </summary>
    bool isCookiesDown = false;

    /// <summary>
    /// Cleared from the cookie drop until the mouse is back in hiding after eating it.
    /// </summary>
    bool cookiesCanClick;

    /// <summary>
    /// 甜甜圈
    /// </summary>
    bool isDonutDown = false;

    /// <summary>
    /// Cleared from the donut drop until the mouse has returned to its hole after eating it.
    /// </summary>
    bool donutCanClick;

    HvTriggerObj mCookieTrigge = null;

    HvTriggerObj mDonutTrigge = null;

    Animator cookiesAnimator;

    Animator donutAnimator;

    Vector2 cookiesOldPos;

    Vector2 donutOldPos;

    /// <summary>
    /// 是否开了房顶灯
    /// </summary>
    bool isTopLightOpen = false;

    /// <summary>
    /// 是否开了地下室灯
    /// </summary>
    bool isBottomLightOpen = false;

    /// <summary>
    /// Only the visuals; the isTopLightOpen and isBottomLightOpen flags are separate and are kept
    /// in step by the code that changes these switches.
    /// </summary>
    StateSwitchObj mLightTopState;

    StateSwitchObj mLightBotState;

    /// <summary>
    /// The light triggers double as tasks: when the character reaches a floor whose light is off,
    /// it goes to switch that light back on.
    /// </summary>
    HvTriggerObj mBotLightTrigge;

    HvTriggerObj mTopLightTrigge;

    /// <summary>
    /// 箱子是否打开了
    /// </summary>
    bool isSafeBoxOpen = false;

    /// <summary>
    /// 箱子上锁
    /// </summary>
    NumLockBoxCtrl mSafeBoxLock;

    /// <summary>
    /// Holds the combination lock; shown by a click on the safe box and hidden by the mask or by a
    /// correct code.
    /// </summary>
    GameObject partSecret;

    GameObject btnPartSecretMask;

    HvTriggerObj mSafeBoxTrigge;

    StateSwitchObj mSafeBoxSwitch;

    /// <summary>
    /// False from the correct code until the safe box task finishes, so the lock can't be reopened
    /// in between.
    /// </summary>
    bool isSafeBoxCanClick = true;//保险箱能点击

    /// <summary>
    /// Only the first opening shows story text 202.
    /// </summary>
    bool isFirstOpenSafeBox = true;//第一次打开箱子

    /// <summary>
    /// Cleared when the helmet drops and set again when its task finishes in OnOneTriggerFinish.
    /// </summary>
    bool helmetCanClick;

    HvTriggerObj mHelemetTrigge;

    /// <summary>
    /// Cleared when the knife drops and set again when the knife task finishes.
    /// </summary>
    bool knifeCanClick;

    HvTriggerObj mKnifeTrigge;

    /// <summary>
    /// 刀的伤害范围
    /// </summary>
    float knifeHurtRange = 28.0f;

    /// <summary>
    /// Stored in mAnimalState; Run pauses the polling in FixedUpdate, and ShowInBottom is what the
    /// gun ending checks.
    /// </summary>
    public enum MouseState//耗子状态
    {
        Hide,//隐藏
        Run,//移动中
        ShowInBottom,//已经出现在地下室
        ShowInTop,//已经出现在森林
    }

    /// <summary>
    /// Resolves scene references by path, wires the click handlers and sets the starting state:
    /// both lights on, safe closed with its lock hidden, mouse and hints hidden, food, helmet and
    /// knife clickable, and clicks blocked until the game starts.
    /// </summary>
    public override void Init()
    {
        base.Init();

        // Inspector assignments take priority; the path lookups run only for fields left empty.
        if (mPeople == null) mPeople = GetComponent<HVGamePeopleCtrl>("DragRoot/Viewport/Content/mainCharact");
        if (mPolice == null) mPolice = GetComponent<HVGamePeopleCtrl>("DragRoot/Viewport/Content/Police");
        if (mAnimal == null) mAnimal = GetComponent<HVGamePetCtrl>("DragRoot/Viewport/Content/Bottom/Mouse");
        mPeople.Init();
        mPolice.Init();
        mAnimal.Init();

        topRoot = transform.Find("DragRoot/Viewport/Content/Top");
        bottomRoot = transform.Find("DragRoot/Viewport/Content/Bottom");

        m_btnBottomLight = GetGameObject("DragRoot/Viewport/Content/Bottom/BtnBottomLight");
        m_btnCookies = GetGameObject("DragRoot/Viewport/Content/Top/BtnCookies");
        m_btnDonut = GetGameObject("DragRoot/Viewport/Content/Bottom/BtnDonut");
        m_btnDoorbell = GetGameObject("DragRoot/Viewport/Content/Bottom/BtnDoorbell");
        m_btnDoorFirst = GetGameObject("DragRoot/Viewport/Content/BtnDoorFirst");
        m_btnDoorMiddle = GetGameObject("DragRoot/Viewport/Content/BtnDoorMiddle");
        m_btnDoorMiddle_Up = GetGameObject("DragRoot/Viewport/Content/BtnDoorMiddle_Up");
        m_btnEmail = GetGameObject("DragRoot/Viewport/Content/BtnEmail");
        m_btnGun = GetGameObject("DragRoot/Viewport/Content/Top/BtnGun");
        m_btnHelmet = GetGameObject("DragRoot/Viewport/Content/Bottom/BtnHelmet");
        m_btnKnife = GetGameObject("DragRoot/Viewport/Content/Bottom/BtnKnife");
        m_btnPoster = GetGameObject("DragRoot/Viewport/Content/Top/BtnPoster");
        m_btnSafeBox = GetGameObject("DragRoot/Viewport/Content/Top/BtnSafeBox");
        m_btnTopLight = GetGameObject("DragRoot/Viewport/Content/Top/BtnTopLight");
        m_btnUpChestBottom = GetGameObject("DragRoot/Viewport/Content/Bottom/BottomLittleChest/BtnUpChestBottom");
        m_btnUpChestTop = GetGameObject("DragRoot/Viewport/Content/Bottom/BottomLittleChest/BtnUpChestTop");
        m_imgEmail = GetComponent<UnityEngine.UI.Image>("DragRoot/Viewport/Content/BtnEmail/ImageEmail");
        m_imgMouseShow = GetComponent<UnityEngine.UI.Image>("DragRoot/Viewport/Content/Bottom/ImageMouseShow");
        m_imgMouseShowTop = GetComponent<UnityEngine.UI.Image>("DragRoot/Viewport/Content/Top/ImageMouseShowTop");
        m_imgSurprise = GetComponent<UnityEngine.UI.Image>("DragRoot/Viewport/Content/mainCharact/ImageSurprise");
        m_imgWhy = GetComponent<UnityEngine.UI.Image>("DragRoot/Viewport/Content/mainCharact/ImageWhy");
        // The helmet and both lights use the task path; the safe box goes to OnEventListener,
        // which opens the lock, and reaches OnTriggerBtnClick only through StartSafeBoxOpen after
        // the right code.
        UIEventListener.Get(m_btnHelmet).onClick += OnTriggerBtnClick;
        UIEventListener.Get(m_btnBottomLight).onClick += OnTriggerBtnClick;
        UIEventListener.Get(m_btnTopLight).onClick += OnTriggerBtnClick;
        UIEventListener.Get(m_btnGun).onClick += OnEventListener;
        UIEventListener.Get(m_btnEmail).onClick += OnEventListener;
        UIEventListener.Get(m_btnPoster).onClick += OnEventListener;
        UIEventListener.Get(m_btnSafeBox).onClick += OnEventListener;
        UIEventListener.Get(m_btnKnife).onClick += OnEventListener;
        UIEventListener.Get(m_btnCookies).onClick += OnEventListener;
        UIEventListener.Get(m_btnDonut).onClick += OnEventListener;
        UIEventListener.Get(m_btnDoorbell).onClick += OnEventListener;
        UIEventListener.Get(mAnimal.gameObject).onClick += OnEventListener;
        UIEventListener.Get(m_btnUpChestTop).onClick += OnStateSwitchClick;
        UIEventListener.Get(m_btnUpChestBottom).onClick += OnStateSwitchClick;


        // Both points are read once as anchoredPositions of children of Top and Bottom, which is
        // why the mouse is reparented before it is placed at one of them.
        animalOldPosTop = transform.Find("DragRoot/Viewport/Content/Top/MouseOldTopPos").GetComponent<RectTransform>().anchoredPosition;
        animalOldPosBot = transform.Find("DragRoot/Viewport/Content/Bottom/MouseOldBotPos").GetComponent<RectTransform>().anchoredPosition;
        canClick = false;
        loopPos = new Vector2[2];

        mPairDoorsDic = new Dictionary<int, HvPairDoorInfo>();
        mDoorPointsRoot = GetTransform("DragRoot/Viewport/Content/DoorPoints");
        HvPairDoorInfo[] doorInfos = mDoorPointsRoot.GetComponentsInChildren<HvPairDoorInfo>();
        //本代码用于收录门信息
        foreach (var item in doorInfos)
        {
            // A duplicate id keeps the first door and skips the rest, where Add would otherwise
            // throw.
            if (!mPairDoorsDic.ContainsKey(item.id))
            {
                mPairDoorsDic.Add(item.id,item);
            }
        }

        willTrigger = new List<HvTriggerObj>();
        animalWillTrigger = new List<HvTriggerObj>();
        emojiShowDic = new Dictionary<HvTriggerObj, bool>();

        //饼干
        isCookiesDown = false;
        cookiesCanClick = true;
        cookiesAnimator = m_btnCookies.GetComponent<Animator>();
        mCookieTrigge = m_btnCookies.GetComponent<HvTriggerObj>();

        //甜甜圈
        isDonutDown = false;
        donutCanClick = true;
        donutAnimator = m_btnDonut.GetComponent<Animator>();
        mDonutTrigge = m_btnDonut.GetComponent<HvTriggerObj>();

        //灯初始化
        isTopLightOpen = true;
        // The top light starts on, and its switch is set to match the flag.
        mLightTopState = m_btnTopLight.GetComponent<StateSwitchObj>();
        mLightTopState.ChangeState(isTopLightOpen,true);
        mTopLightTrigge = m_btnTopLight.GetComponent<HvTriggerObj>();

        isBottomLightOpen = true;
        mLightBotState = m_btnBottomLight.GetComponent<StateSwitchObj>();
        mLightBotState.ChangeState(isBottomLightOpen, true);
        mBotLightTrigge = m_btnBottomLight.GetComponent<HvTriggerObj>();

        partSecret = transform.Find("PartSecret").gameObject;
        partSecret.SetActive(false);
        mSafeBoxLock = partSecret.GetComponent<NumLockBoxCtrl>();
        mSafeBoxLock.Init();
        btnPartSecretMask = partSecret.transform.Find("Mask").gameObject;
        // Clicking outside the lock closes it and calls CleanText, so the next opening starts from
        // an empty entry.
        UIEventListener.Get(btnPartSecretMask).onClick = (mask) => {
            mSafeBoxLock.CleanText();
            partSecret.SetActive(false);
        };
        // The safe box's own trigger is the task run when it opens; it is closed again in
        // OnOneTriggerFinish.
        mSafeBoxTrigge = m_btnSafeBox.GetComponent<HvTriggerObj>();
        mSafeBoxLock.OnCorrect = OnSafeBoxUnlocked;//显示出保险箱中的一切，然后消失，然后归位
        mSafeBoxSwitch = m_btnSafeBox.GetComponent<StateSwitchObj>();

        //调用部分
        needCheckMouse = false;
        // The mouse stays inactive until a food drop calls it out.
        mAnimal.gameObject.SetActive(false);
        m_imgMouseShow.gameObject.SetActive(false);
        m_imgMouseShowTop.gameObject.SetActive(false);

        //首先是可以点
        helmetCanClick = true;
        mHelemetTrigge = m_btnHelmet.GetComponent<HvTriggerObj>();

        knifeCanClick = true;
        mKnifeTrigge = m_btnKnife.GetComponent<HvTriggerObj>();
    }

    /// <summary>
    /// 保险箱已经被解锁
    /// </summary>
    private void OnSafeBoxUnlocked() {
        // The lock is closed and reset at once, and the actual opening is handed to
        // StartSafeBoxOpen so it can happen after a one-second pause.
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.passwordCorrect);
        mSafeBoxLock.CleanText();
        mSafeBoxLock.canClick = true;
        partSecret.SetActive(false);

        StartCoroutine("StartSafeBoxOpen");
    }

    IEnumerator StartSafeBoxOpen() {
        // Blocks reopening the lock until OnOneTriggerFinish completes the safe box task.
        isSafeBoxCanClick = false;
        yield return new WaitForSeconds(1.0f);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.safeOn);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.CoinGet);
        if (isFirstOpenSafeBox) {
            MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(202), false, true);
            isFirstOpenSafeBox = false;
        }
        // Going through the click path marks the safe open and either queues its task without the
        // emoji, when the character is on another floor, or starts it.
        OnTriggerBtnClick(m_btnSafeBox);
    }

    /// <summary>
    /// 开始游戏！
    /// </summary>
    public override void StartGame()
    {
        // After the base start, the character is placed on floor 2, the floor whose patrol uses
        // posXArry 0 and 1, as LoopWalk also assumes.
        base.StartGame();

        mPeople.hlv = 2;
        SetPeopleLoopWalkInTwoPoint(posXArry[0].anchoredPosition, posXArry[1].anchoredPosition);
        canClick = true;

        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel, false);
    }

    /// <summary>
    /// 跳过开始剧情部分
    /// </summary>
    public void SkipStartStory()
    {
        // Stops every coroutine and tween and empties the queue before forcing the post-intro
        // state.
        CleanAll();
        StateSwitchObj doorSwitch = m_btnDoorMiddle.GetComponent<StateSwitchObj>();
        StateSwitchObj doorSwitch2 = m_btnDoorMiddle_Up.GetComponent<StateSwitchObj>();

        // Both middle doors and the first door are set to state true, the state GoPairDoorMove
        // restores after the character has passed through.
        doorSwitch.ChangeState(true,false);
        doorSwitch2.ChangeState(true,false);

        mPeople.hlv = 2;
        SetPeopleLoopWalkInTwoPoint(posXArry[2].anchoredPosition, posXArry[3].anchoredPosition);
        canClick = true;

        // The mouse is left in its sleeping loop animation.
        mAnimal.PlayAnimNow("sleeploop",true);

        StateSwitchObj doorTopSwitch;
        doorTopSwitch = m_btnDoorFirst.GetComponent<StateSwitchObj>();
        doorTopSwitch.ChangeState(true, false);

        mPeople.HideChat();

        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel, false);
    }

    /// <summary>
    /// 人在两个点之间来回走
    /// </summary>
    public void SetPeopleLoopWalkInTwoPoint(Vector2 one, Vector2 two)
    {
        // CheckLoopWalkNext keeps chaining only while the state is InLoopWalk, so a task that sets
        // InTask ends the patrol at the next finished leg.
        mPeople.mState = HVGamePeopleCtrl.PeopleState.InLoopWalk;

        loopPos[0] = one;
        loopPos[1] = two;

        // The first leg always heads to one, whatever the character's current position.
        Tweener tween = mPeople.Move(one, string.Empty);
        tween.onComplete = CheckLoopWalkNext;
    }

    /// <summary>
    /// 检查下一次要去哪
    /// </summary>
    void CheckLoopWalkNext()
    { 
        if (mPeople.mState == HVGamePeopleCtrl.PeopleState.InLoopWalk)
        {
            // The character heads to the farther end; for example, at x 10 with ends at 0 and 300
            // the distances are 10 and 290, so it walks to the end at 300.
            float distanceOne = Vector2.Distance(mPeople.mRt.anchoredPosition, loopPos[0]);
            float distanceTwo = Vector2.Distance(mPeople.mRt.anchoredPosition, loopPos[1]);
            //哪边距离大就往哪边走
            mPeople.nowTargetPos =  (distanceOne < distanceTwo) ? loopPos[1] : loopPos[0];

            // Move without a position walks to nowTargetPos, set just above.
            Tweener tween  = mPeople.Move(string.Empty);
            tween.onComplete = CheckLoopWalkNext;
        }
    }

    /// <summary>
    /// 门成对，到门口，去另一个门
    /// </summary>
    public IEnumerator GoPairDoorMove(int doorId)
    {
        // The Dictionary indexer throws when doorId is not a registered id; every call in this
        // class passes 1.
        HvPairDoorInfo door = mPairDoorsDic[doorId];
        door = CheckPairDoorMoveStartDoor(door);
        if (door == null)
        {
            Debug.Log("检索不出初始门，请确认各门信息是否正确！");
            yield return null;
        }

        Vector2 target = door.mRctTrans.anchoredPosition;
        // The travel time is computed before the move and used as a fixed wait, with 0.2 s added
        // so the idle pose set on completion is in place first.
        float time = mPeople.GetMoveNeedTime(target);
        Tweener tween = mPeople.Move(target, string.Empty);
        tween.onComplete = () => { mPeople.PlayAnimNow("idle", true); };

        yield return new WaitForSeconds(time + 0.2f);
        // Both doors switch to false while the character is hidden, the character appears at the
        // paired door, and both doors switch back; the hop adds 0.7 s after arrival in total.
        door.mdoorStateSwitch.ChangeState(false, false);
        door.mPairDoor.mdoorStateSwitch.ChangeState(false, false);
        mPeople.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        mPeople.mRt.anchoredPosition = door.mPairDoor.mRctTrans.anchoredPosition;
        mPeople.gameObject.SetActive(true);
        mPeople.CloneStorey(door.mPairDoor);
        yield return new WaitForSeconds(0.2f);
        door.mdoorStateSwitch.ChangeState(true,false);
        door.mPairDoor.mdoorStateSwitch.ChangeState(true, false);
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// 检查这对门，哪个门是起始门
    /// </summary>
    HvPairDoorInfo CheckPairDoorMoveStartDoor(HvPairDoorInfo info)
    {
        // Returns null when the door has no pair, or when both doors share the same hlv and wlv.
        if (info == null || info.mPairDoor == null)
        {
            return null;
        }

        HvPairDoorInfo oneDoor = info;
        HvPairDoorInfo otherDoor = info.mPairDoor;
        // On different floors, the door vertically nearer the character is the start; for example,
        // with the character at y -200 and doors at -180 and 150, the distances are 20 and 350, so
        // the first door is chosen. A tie picks the paired door.
        if (oneDoor.hlv != otherDoor.hlv)
        {
            //层级不同
            float disY1 = Mathf.Abs(mPeople.mRt.anchoredPosition.y - oneDoor.mRctTrans.anchoredPosition.y);
            float disY2 = Mathf.Abs(mPeople.mRt.anchoredPosition.y - otherDoor.mRctTrans.anchoredPosition.y);
            if (disY1 < disY2)
            {
                return oneDoor;
            }
            else
            {
                return otherDoor;
            }
        }

        // On the same floor, horizontal distance decides in the same way, with ties again going to
        // the paired door.
        if (oneDoor.wlv != otherDoor.wlv)
        {
            float disX1 = Mathf.Abs(mPeople.mRt.anchoredPosition.x - oneDoor.mRctTrans.anchoredPosition.x);
            float disX2 = Mathf.Abs(mPeople.mRt.anchoredPosition.x - otherDoor.mRctTrans.anchoredPosition.x);
            if (disX1 < disX2)
            {
                return oneDoor;
            }
            else
            {
                return otherDoor;
            }
        }

        return null;
    }

    /// <summary>
    /// 触发按钮点击
    /// </summary>
    /// <param name="obj"></param>
    public void OnTriggerBtnClick(GameObject obj)
    {
        // Clicks before StartGame, or during the ending, are ignored.
        if (!canClick) {
            return;
        }
        HvTriggerObj trigger = obj.GetComponent<HvTriggerObj>();
        // The top light can't be toggled while the character is on its floor; that click shows
        // text 190 and nothing else.
        if (obj == m_btnTopLight)
        {
            if (mPeople.hlv == mTopLightTrigge.hlv) {
                MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(190), false, true);
                return;
            }
            isTopLightOpen = !isTopLightOpen;

            if (isTopLightOpen) {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.lightOn);
            } else {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.lightOff);
            }

            mLightTopState.ChangeState(isTopLightOpen, false);

            // Switching it back on cancels a pending relight task, and switching it off on another
            // floor queues one. Any other outcome falls through to the shared task path at the
            // end.
            if (isTopLightOpen && willTrigger.Contains(mTopLightTrigge))
            {
                willTrigger.Remove(trigger);
                return;
            }
            else if (!isTopLightOpen && (trigger.hlv != mPeople.hlv)){
                AddWillTrigger(trigger);
                return;
            }
        }

        if (obj == m_btnBottomLight)
        {
            // The basement light follows the same rules, except that once the character is hurt it
            // can also be toggled on the character's own floor.
            if (mPeople.hlv == mBotLightTrigge.hlv && !isPeopleHurt) {
                MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(190), false, true);
                return;
            }
            isBottomLightOpen = !isBottomLightOpen;
            mLightBotState.ChangeState(isBottomLightOpen,false);

            if (isBottomLightOpen) {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.lightOn);
            } else {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.lightOff);
            }

            if (isBottomLightOpen && willTrigger.Contains(mBotLightTrigge))
            {
                willTrigger.Remove(trigger);
                return;
            }
            else if (!isBottomLightOpen && trigger.hlv != mPeople.hlv) {
                AddWillTrigger(trigger);
                return;
            }
        }

        // A click on an open safe does nothing; otherwise the safe is marked open and its switch
        // set to false before the task is queued or started.
        if (obj == m_btnSafeBox) {
            if (isSafeBoxOpen) {
                return;
            }
            isSafeBoxOpen = true;
            mSafeBoxSwitch.ChangeState(false, false);

            //检查箱子的位置是否与人一层
            if (trigger.hlv != mPeople.hlv) {
                // The safe task is queued with emoji 0, so no doubt emoji plays when it later
                // runs.
                AddWillTrigger(trigger, 0);
                //请求一个触发点
                trigger.ShowTrigger();
                return;
            }
        }

        // The helmet has a drop delay, so it is handed to StartHelmetDown and skips the shared
        // path.
        if (obj == m_btnHelmet) {
            if (!helmetCanClick) {
                return;
            }
            StartCoroutine("StartHelmetDown");
            return;
        }
        
        // The shared path shows the trigger, starts the task when the character is free, and
        // queues it when the character is busy, unless it is the task already running.
        trigger.ShowTrigger();

        Debug.Log("触发了" + obj.gameObject.name);

        //检查是否正在做任务，否则将触发点加进队列中
        if (mPeople.mState != HVGamePeopleCtrl.PeopleState.InTask)
        {
            CheckTriggerObj(trigger);
        }
        else if (nowTrigger != trigger)
        {
            AddWillTrigger(trigger);
        }
    }

    IEnumerator StartHelmetDown() {
        // The helmet falls for about 1.8 s before the character reacts, then follows the same
        // start-or-queue rule as the click path with the default emoji.
        helmetCanClick = false;
        mHelemetTrigge.ShowTrigger();
        yield return new WaitForSeconds(0.5f);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.helmetFall);
        yield return new WaitForSeconds(1.3f);
        if (mPeople.mState != HVGamePeopleCtrl.PeopleState.InTask) {
            CheckTriggerObj(mHelemetTrigge);
        } else if (nowTrigger != mHelemetTrigge) {
            AddWillTrigger(mHelemetTrigge);
        }
    }

    public void OnEventListener(GameObject obj)
    {
        if (!canClick) {
            return;
        }
        // The gun shows text 186 before the character is hurt, and text 188 if the mouse lacks the
        // gold or is not shown in the basement; only when all three hold does the shot fire and
        // the ending start.
        if (obj == m_btnGun)
        {
            if (!isPeopleHurt)
            {
                MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(186), false, true);
            }
            else
            {
                if (isPeopleHurt) {
                    if (!isMouseGetGold || mAnimalState != MouseState.ShowInBottom) {
                        MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(188), false, true);
                        return;
                    }
                }

                MSingleton<AudioManager>.Ins.PlaySound(AudioName.gunFire);
                StartCoroutine("StartEndStory");
            }
        }

        // A knife click is ignored until its previous task has finished.
        if (obj == m_btnKnife) {
            if (knifeCanClick) {
                StartCoroutine("StartKnifeDown");
            }
        }


        if (obj == m_btnEmail)
        {
            MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(184), false, true);
        }

        if (obj == m_btnPoster)
        {
            MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(185), false, true);
        }

        if (obj == m_btnCookies)
        {
            if (cookiesCanClick)
            {
                StartCoroutine("StartCookiesDown");
            }
        }

        if (obj == m_btnDonut)
        {
            if (donutCanClick)
            {
                StartCoroutine("StartDonutDown");
            }
        }

        // The safe click opens the lock unless the safe is open or already opening, and returns so
        // no later branch runs.
        if (obj == m_btnSafeBox) {
            if (isSafeBoxOpen || !isSafeBoxCanClick) {
                return;
            }
            //密码开锁箱子
            partSecret.SetActive(true);
            return;
        }

        // The doorbell sound always plays and creates no task; the explanation text 113 shows only
        // when the character is on another floor and the bell is not the current task.
        if (obj == m_btnDoorbell)
        {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.doorbell);
            HvTriggerObj triggerObj = obj.GetComponent<HvTriggerObj>();
            if (nowTrigger == triggerObj)
            {
                return;
            }

            if (mPeople.hlv != triggerObj.hlv){
                //门铃说明
                MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(113), false, true);
            }
        }
        else if (obj == mAnimal.gameObject) {
            // Clicking the mouse shows its chat for 2 s through a timer added to the mouse object.
            mAnimal.ShowChat();
            TimerBehaviour timerComponent = TimerBehaviour.AddTimer(mAnimal.gameObject);
            timerComponent.StartTimer(2.0f, null, mAnimal.HideChat);
        }
    }

    bool CheckKnifeCanHurtPeople() {
        // Only horizontal distance counts once the floors match: a character at x 100 and a knife
        // at x 120 are 20 apart, within 28, so this returns true; at x 130 the gap is 30, so it
        // returns false.
        if (mPeople.hlv != mKnifeTrigge.hlv) {
            return false;
        }
        RectTransform rt = mKnifeTrigge.GetComponent<RectTransform>();
        float dis = Mathf.Abs(mPeople.mRt.anchoredPosition.x - rt.anchoredPosition.x);
        return dis <= knifeHurtRange;
    }

    IEnumerator StartKnifeDown() {

        // The knife can't drop again until OnOneTriggerFinish handles its task.
        knifeCanClick = false;
        mKnifeTrigge.ShowTrigger();

        if (mPeople.hlv == mKnifeTrigge.hlv) {
            bool knifeCanHurtPeople = CheckKnifeCanHurtPeople();
            // In range with the basement light off, the knife hits: the current task coroutine
            // stops, the whole queue is emptied and the character freezes before the hurt
            // animation.
            if (knifeCanHurtPeople && !isBottomLightOpen) {
                StopCoroutine("StartCheckTriggerObj");
                willTrigger.Clear();
                mPeople.StopMove();
                //主角受伤！
                StartCoroutine("StartPeopleBeHurtAnim");
                yield break;
            }

            // In range with the light on, the knife misses: any door move is stopped, the current
            // task is queued again to resume later, and the miss animation ends by running the
            // knife task.
            if (knifeCanHurtPeople && isBottomLightOpen) {
                //如果正在垂直移动中，就停下来！
                if (isGoingUp) {
                    // Both coroutines were started by name, so stopping them by name cancels them.
                    StopCoroutine("LoopWalk");
                    StopCoroutine("GoPairDoorMove");
                    isGoingUp = false;
                }

                if (nowTrigger != null) {
                    AddWillTrigger(nowTrigger);
                }

                StopCoroutine("StartCheckTriggerObj");
                mPeople.StopMove();
                StartCoroutine("StartPeopleMissHurtAnim");
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.knifeFall);
                yield break;
            }
        }
        // Out of range, or on another floor, the knife lands after 0.6 s and becomes a task with
        // the emoji forced on; it is queued if the character is busy or moving between floors.
        yield return new WaitForSeconds(0.6f);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.knifeFall);

        if (mPeople.mState != HVGamePeopleCtrl.PeopleState.InTask && !isGoingUp)
        {
            CheckTriggerObj(mKnifeTrigge,1);
        }
        else if (nowTrigger != mKnifeTrigge)
        {
            AddWillTrigger(mKnifeTrigge,1);
        }
    }

    /// <summary>
    /// 主角被刺伤动画
    /// </summary>
    /// <returns></returns>
    IEnumerator StartPeopleBeHurtAnim() {
        // The lock panel blocks input for the whole 1.84 s sequence.
        MSingleton<UIManager>.Ins.Open(PanelName.LockPanel);

        mPeople.PlayAnimNow("hurt_start",false);

        MSingleton<AudioManager>.Ins.PlaySound(AudioName.knifeStab);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.robberInjured);
        yield return new WaitForSeconds(0.34f);
        mPeople.PlayAnimNow("hurt_loop", true);
        string str = MSingleton<LanguageManger>.Ins.GetText(189);
        mPeople.ShowChat(str,false);


        yield return new WaitForSeconds(1.5f);
        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel, false);
        mPeople.HideChat();
        // The hurt flag is set only after the animation, so CheckTriggerObj still accepts tasks
        // until then.
        isPeopleHurt = true;
        // The closing text depends on isMouseShowInBot: 188 when it is false, 187 when it is true.
        if (!isMouseShowInBot) {
            str = MSingleton<LanguageManger>.Ins.GetText(188);
            MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, str, false, true);
        } else {
            str = MSingleton<LanguageManger>.Ins.GetText(187);
            MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, str,false,true);
        }
    }

    /// <summary>
    /// 没有刺到，动画
    /// </summary>
    /// <returns></returns>
    IEnumerator StartPeopleMissHurtAnim() {
        // The wait uses the clip length from the Spine skeleton data, so it matches the clip;
        // FindAnimation must find a clip by this name.
        string animName = "surpris";
        float animTime = mPeople.mSpine.AnimationState.Data.SkeletonData.FindAnimation(animName).Duration;

        mPeople.PlayAnimNow(animName, false);
        yield return new WaitForSeconds(animTime);
        mPeople.PlayAnimNow("idle",true);

        string str = MSingleton<LanguageManger>.Ins.GetText(183);
        mPeople.ShowChat(str, false);
        yield return new WaitForSeconds(1.5f);
        str = MSingleton<LanguageManger>.Ins.GetText(194);
        mPeople.ShowChat(str, false);

        yield return new WaitForSeconds(1.5f);
        mPeople.HideChat();
        // The knife task starts with emoji 0; walking to it ends in OnOneTriggerFinish, which
        // makes the knife clickable again and resumes any queued task.
        CheckTriggerObj(mKnifeTrigge, 0);
    }

    public void OnStateSwitchClick(GameObject obj)
    {
        if (!canClick) {
            return;
        }
        // Only the visual state flips; no flag or task is affected.
        StateSwitchObj stateObj = obj.GetComponent<StateSwitchObj>();
        stateObj.ChangeState(!stateObj.Show,false);
    }

    IEnumerator LoopWalk() {
        yield return new WaitForSeconds(1.0f);//缓冲一秒

        if (mPeople.hlv == 2)//一楼不存在门
        {
            SetPeopleLoopWalkInTwoPoint(posXArry[0].anchoredPosition, posXArry[1].anchoredPosition);
        }
        else 
        { 
            //移动到门口，然后出门(入口为一)
            isGoingUp = true;
            // The door move is awaited; isGoingUp covers it so that tasks clicked meanwhile are
            // queued and picked up below.
            yield return StartCoroutine("GoPairDoorMove", 1);
            isGoingUp = false;

            // On arrival, a dark floor comes first: the current task is queued again and the
            // relight task starts with the default emoji.
            if (mPeople.hlv == 1 && !isBottomLightOpen)
            {
                if (nowTrigger != null)
                {
                    AddWillTrigger(nowTrigger);
                }
                CheckTriggerObj(mBotLightTrigge, -1);
            }
            else if(mPeople.hlv == 2 && !isTopLightOpen){
                if (nowTrigger != null)
                {
                    AddWillTrigger(nowTrigger);
                }
                CheckTriggerObj(mTopLightTrigge, -1);
            }
            else
            {
                // Queued tasks run instead of walking, unless the safe is open.
                if (willTrigger.Count > 0 && !isSafeBoxOpen) {
                    CheckPeopleNextTrigger();
                } else {
                    SetPeopleLoopWalkInTwoPoint(posXArry[0].anchoredPosition, posXArry[1].anchoredPosition);
                }
            }
        }
    }

    /// <summary>
    /// 检查楼层灯是否关了，楼层灯不关就会产生任务！
    /// </summary>
    void CheckLightTrigger()
    {
        // The same relight rule as after a door move, but applied to the current floor without
        // moving first.
        if (mPeople.hlv == 1 && !isBottomLightOpen)
        {
            StopCoroutine("CheckTriggerObj");
            CheckTriggerObj(mBotLightTrigge, -1);
        }
        else if (mPeople.hlv == 2 && !isTopLightOpen) {
            StopCoroutine("CheckTriggerObj");
            CheckTriggerObj(mTopLightTrigge, -1);
        }
    }

    /// <summary>
    /// 检查触发点
    /// </summary>
    void CheckTriggerObj(HvTriggerObj trigger, int showEmoji = -1)
    {
        // Once the character is hurt, every task request is dropped, including those taken from
        // the queue.
        if (isPeopleHurt) {
            return;
        }
        // While LoopWalk takes the character between floors the task waits in the queue, and
        // LoopWalk runs it on arrival; stopping LoopWalk would leave its door move running.
        if (isGoingUp) {
            AddWillTrigger(trigger, showEmoji);
            return;
        }

        // Taking the task sets InTask, which ends the patrol chain; it also cancels a pending
        // LoopWalk and stops the current move.
        nowTrigger = trigger;
        mPeople.mState = HVGamePeopleCtrl.PeopleState.InTask;
        StopCoroutine("LoopWalk");
        mPeople.StopMove();

        // An emoji value of -1 keeps a stored choice or stores true; anything else is clamped, so
        // 0 and negatives store false and 1 or more store true. For example, 5 clamps to 1 and
        // gives true.
        bool needShowEmoji = true;
        if (showEmoji == -1) {
            if (!emojiShowDic.ContainsKey(trigger)) {
                emojiShowDic.Add(trigger, needShowEmoji);
            }
        } else {
            showEmoji = Mathf.Clamp(showEmoji, 0, 1);
            if (showEmoji == 0) {
                needShowEmoji = false;
            }
            if (!emojiShowDic.ContainsKey(trigger)) {
                emojiShowDic.Add(trigger, needShowEmoji);
            } else {
                emojiShowDic[trigger] = needShowEmoji;
            }
        }

        // Started by name so StartKnifeDown can cancel the task mid-walk.
        StartCoroutine("StartCheckTriggerObj");
    }

    IEnumerator StartCheckTriggerObj()
    {
        //检查是否需要疑问
        var trigger = nowTrigger;
        // The key is always present here, because CheckTriggerObj stored it just before starting
        // this coroutine.
        bool showEmoji = emojiShowDic[trigger];
        // The doubt emoji holds the character in idle for 1 s before it moves.
        if (showEmoji) {
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.manDoubt);
            mPeople.ShowEmoji(0);
            mPeople.PlayAnimNow("idle", true);
            yield return new WaitForSeconds(1.0f);
            mPeople.HideEmoji();
        }

        //检查是否要去下一层
        if(mPeople.hlv != trigger.hlv)
        {
            // On another floor, the character crosses through door pair 1 and is waited for before
            // it goes on.
            yield return StartCoroutine("GoPairDoorMove", 1);
            // After crossing, a dark floor takes priority: this task is queued again and the
            // relight task runs first.
            if (mPeople.hlv == 1 && !isBottomLightOpen)
            {
                AddWillTrigger(nowTrigger);
                CheckTriggerObj(mBotLightTrigge, -1);
                yield break;
            }
            else if (mPeople.hlv == 2 && !isTopLightOpen)
            {
                AddWillTrigger(nowTrigger);
                CheckTriggerObj(mTopLightTrigge, -1);
                yield break;
            }
            else  if (mPeople.hlv == 2 && isTopLightOpen && trigger == mTopLightTrigge && !willTrigger.Contains(trigger)) {
                // A top light task that finds the light already on after the crossing is finished
                // at once, without walking to the switch.
                OnOneTriggerFinish(trigger);
                yield break;
            }
        }

        // At the safe, the character turns toward it by comparing x (equal x keeps the current
        // facing), plays the surprise clip for its full length and shows chat 191; the closing
        // emoji is skipped.
        if (trigger.gameObject == m_btnSafeBox) {
            if (trigger.mTriggerPos.x > mPeople.mRt.anchoredPosition.x)
            {
                mPeople.ChangeForward(false);
            }
            else if (trigger.mTriggerPos.x < mPeople.mRt.anchoredPosition.x) {
                mPeople.ChangeForward(true);
            }

            string animName = "surpris";
            float animTime = mPeople.mSpine.AnimationState.Data.SkeletonData.FindAnimation(animName).Duration;
            mPeople.PlayAnimNow(animName, false);
            yield return new WaitForSeconds(animTime);
            showEmoji = false;

            mPeople.ShowChat(MSingleton<LanguageManger>.Ins.GetText(191), true);
        }

        //移动完
        //开始播放动作
        float time = mPeople.GetMoveNeedTime(trigger.mTriggerPos);
        // The walk is timed by its computed duration rather than the tween's completion callback,
        // which only sets the idle pose.
        Tweener tween = mPeople.Move(trigger.mTriggerPos, string.Empty);
        tween.onComplete = () => { 
            mPeople.PlayAnimNow("idle", true);
        };
        yield return new WaitForSeconds(time);

        // The second emoji, if enabled, plays for 1 s after arrival.
        if (showEmoji) {
            mPeople.ShowEmoji(1);
            yield return new WaitForSeconds(1.0f);
            mPeople.HideEmoji();
        }

        // The trigger is reset before OnOneTriggerFinish.
        trigger.Reset();
        OnOneTriggerFinish(trigger);
    }

    void OnOneTriggerFinish(HvTriggerObj trigger) {

        // The counter is raised on every finish, including the relight shortcut that skips the
        // walk.
        trigger.mCount++;//这个触发点的计数加1

        nowTrigger = null;//初始化
        // Each prop task restores its own clickability or state; the light tasks set both the
        // switch and the flag back to on.
        if (trigger == mKnifeTrigge) {
            knifeCanClick = true;
        } else if (trigger == mHelemetTrigge) {
            helmetCanClick = true;
        } else if (trigger == mBotLightTrigge) {
            mLightBotState.ChangeState(true,false);
            isBottomLightOpen = true;
        } else if (trigger == mTopLightTrigge) {
            mLightTopState.ChangeState(true,false);
            isTopLightOpen = true;
        } else if (trigger == mSafeBoxTrigge) {
            // Finishing the safe task closes the safe and allows another unlock.
            mSafeBoxSwitch.ChangeState(true, false);
            isSafeBoxOpen = false;
            isSafeBoxCanClick = true;
        }

        // Idle rather than InLoopWalk, so no patrol leg continues until LoopWalk runs.
        mPeople.mState = HVGamePeopleCtrl.PeopleState.Idle;//转为闲置方式

        if (willTrigger.Contains(trigger)) {
            willTrigger.Remove(trigger);
        }

        // The next task comes from the head of the queue with emoji -1, so it keeps the choice
        // stored when it was queued.
        if(willTrigger.Count > 0)
        {
            CheckTriggerObj(willTrigger[0]);
        }
        else
        {
            if (!isPeopleHurt) {
                StartCoroutine("LoopWalk");
            }
        }
    }

    /// <summary>
    /// 检查一下人是否要做新的工作了
    /// </summary>
    void CheckPeopleNextTrigger()
    {
        // Does nothing while a task runs; otherwise it starts the queue head, if there is one.
        if(mPeople.mState == HVGamePeopleCtrl.PeopleState.InTask)
        {
            return;
        }

        if(willTrigger.Count > 0)
        {
            CheckTriggerObj(willTrigger[0]);
        }
    }

    IEnumerator StartCookiesDown()
    {
        // The drop animation runs for 0.85 s before the cookie counts as down.
        cookiesCanClick = false;
        cookiesAnimator.SetTrigger("click");
        yield return new WaitForSeconds(0.85f);
        isCookiesDown = true;
        
        // If the mouse is already out, the cookie is only queued for later.
        if (mAnimalState != MouseState.Hide)
        {
            if (!animalWillTrigger.Contains(mCookieTrigge))
            {
                animalWillTrigger.Add(mCookieTrigge);
                needCheckMouse = true; 
            }
        }

        else  if (mPeople.hlv == mCookieTrigge.hlv)
        {
            // When the character shares the cookie's floor, the run is left to FixedUpdate
            // polling, and only the hint fades in here.
            if (!animalWillTrigger.Contains(mCookieTrigge))
            {
                animalWillTrigger.Add(mCookieTrigge);
                needCheckMouse = true;
            }

            if (mAnimalState == MouseState.Hide)
            {
                yield return StartCoroutine("MouseWaitForTop");
            }
        }
        else
        {
            // Otherwise the hint fades in, and the run starts right away if the mouse is still
            // hidden after the fade.
            if (mAnimalState == MouseState.Hide)
            {
                yield return StartCoroutine("MouseWaitForTop");
            }

            if (mAnimalState == MouseState.Hide)
            {
                StartCoroutine("StartMouseCookieTrigger");
            }
        }
        
    }

    IEnumerator StartDonutDown()
    {
        // The donut drop takes 2 s before it counts, and then follows the cookie rules with the
        // basement hint.
        donutCanClick = false;
        donutAnimator.SetTrigger("click");
        yield return new WaitForSeconds(2f);
        isDonutDown = true;

        if(mAnimalState != MouseState.Hide)
        {
            if (!animalWillTrigger.Contains(mDonutTrigge))
            {
                animalWillTrigger.Add(mDonutTrigge);
                needCheckMouse = true;
            }
        }
        else if(mPeople.hlv == mDonutTrigge.hlv && !isPeopleHurt)
        {
            // The polling branch is skipped once the character is hurt, so a hurt character on
            // this floor still gets an immediate run.
            if (!animalWillTrigger.Contains(mDonutTrigge))
            {
                animalWillTrigger.Add(mDonutTrigge);
                needCheckMouse = true;
            }

            if (mAnimalState == MouseState.Hide)
            {
                yield return StartCoroutine("MouseWaitForBot");
            }
        }
        else
        {
            if (mAnimalState == MouseState.Hide)
            {
                yield return StartCoroutine("MouseWaitForBot");
            }

            if (mAnimalState == MouseState.Hide)
            {
                StartCoroutine("StartMouseDonutTrigger");
            }
        }
    }

    /// <summary>
    /// 开始帧刷新
    /// </summary>
    private void FixedUpdate()
    {
        // Polling pauses while the mouse is running and resumes when a coroutine sets
        // needCheckMouse again.
        if (needCheckMouse && mAnimalState != MouseState.Run)
        {
            CheckMouseShouldDo();
        }
    }

    /// <summary>
    /// 检查耗子现在应该做什么
    /// </summary>
    void CheckMouseShouldDo()
    {
        // Nothing happens unless some food is down.
        if (!isCookiesDown && !isDonutDown)
        {
            return;
        }
        //检查是否要走哪边...
        //检查耗子是否在底部...
        if (mPeople.hlv == 1 && mAnimalState == MouseState.ShowInBottom && !isPeopleHurt)
        {
            // Branches are tried in order. A mouse eating in the basement leaves when the
            // character is on floor 1 and not hurt; stopping StartMouseDonutTrigger first cancels
            // its pending 5-second return, so the return runs only once.
            StopCoroutine("StartMouseDonutTrigger");
            needCheckMouse = false;
            StartCoroutine("StartMouseDonutBackTrigger");
        }
        else if (mPeople.hlv == 1 && mAnimalState == MouseState.Hide && isCookiesDown)
        {
            // A hidden mouse goes for a dropped cookie when the character is on floor 1, and for a
            // dropped donut when the character is on floor 2 or hurt.
            needCheckMouse = false;
            StartCoroutine("StartMouseCookieTrigger");
        }
        else if (mPeople.hlv == 2 && mAnimalState == MouseState.Hide && isDonutDown)
        {
            needCheckMouse = false;
            StartCoroutine("StartMouseDonutTrigger");
        }
        else if (isPeopleHurt && mAnimalState == MouseState.Hide && isDonutDown) {
            needCheckMouse = false;
            StartCoroutine("StartMouseDonutTrigger");
        }
    }

    IEnumerator CheckMousNextWait()
    {
        // After a run ends, the hint for the next queued food fades in, and polling is re-enabled
        // so CheckMouseShouldDo can start that run.
        if(animalWillTrigger.Count == 0)
        {
            yield break;
        }
        if(animalWillTrigger[0] == mCookieTrigge)
        {
            yield return StartCoroutine("MouseWaitForTop");
            needCheckMouse = true;
        }
        else if(animalWillTrigger[0] == mDonutTrigge)
        {
            yield return StartCoroutine("MouseWaitForBot");
            needCheckMouse = true;
        }
    }

    IEnumerator MouseWaitForTop()
    {
        //注意层级！
        //为避免误会，需要抢占显示！
        StopCoroutine("MouseWaitForBot");
        // The two hints never show together: the other fade coroutine is stopped and any fade
        // still running is killed where it stands before this one fades in from alpha 0.
        if (mouseShowTween != null) {
            mouseShowTween.Kill(false);
        }
        m_imgMouseShow.gameObject.SetActive(false);
        m_imgMouseShowTop.color = new Color(1.0f,1.0f,1.0f,0f);
        m_imgMouseShowTop.gameObject.SetActive(true);
        mouseShowTween = m_imgMouseShowTop.DOFade(1.0f, 1.0f);
        // The caller waits for the full one-second fade.
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator MouseWaitForBot()
    {
        //注意层级！
        //为避免误会，需要抢占显示！
        StopCoroutine("MouseWaitForTop");
        // Mirror of MouseWaitForTop for the basement hint.
        if (mouseShowTween != null) {
            mouseShowTween.Kill(false);
        }
        m_imgMouseShowTop.gameObject.SetActive(false);
        m_imgMouseShow.color = new Color(1.0f, 1.0f, 1.0f, 0f);
        m_imgMouseShow.gameObject.SetActive(true);
        mouseShowTween = m_imgMouseShow.DOFade(1.0f, 1.0f);
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator StartMouseCookieTrigger()
    {
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.mouseVoice);
        // Placed first among Top's children, so the mouse is drawn behind the other props there;
        // the donut run puts it last in Bottom instead.
        mAnimal.transform.SetParent(topRoot);
        mAnimal.transform.SetAsFirstSibling();
        mAnimal.mRt.anchoredPosition = animalOldPosTop;
        mAnimal.gameObject.SetActive(true);
        m_imgMouseShowTop.gameObject.SetActive(false);
        Vector2 target = mCookieTrigge.mTriggerPos;
        float time = mAnimal.GetMoveNeedTime(target);
        Tweener tween = mAnimal.Move(target, "run");
        mAnimalState = MouseState.Run;

        // The safe check happens partway along the run: with 3 s to the cookie and 1.2 s to the
        // safe position, the check comes at 1.2 s and arrival after the remaining 1.8 s.
        float disTime = mAnimal.GetMoveNeedTime(mSafeBoxTrigge.mTriggerPos);
        yield return new WaitForSeconds(disTime);
        // An open safe at that moment gives the mouse the gold and the "B" skin.
        if (isSafeBoxOpen)
        {
            mAnimal.GetComponent<SkeletonGraphic>().Skeleton.SetSkin("B");
            isMouseGetGold = true;
        }

        yield return new WaitForSeconds(time - disTime   );
        // The mouse pauses for 0.2 s at the cookie, then the cookie is reset and no longer counts
        // as down.
        mAnimalState = MouseState.ShowInTop;
        mAnimal.PlayAnimNow("idle", true);
        yield return new WaitForSeconds(0.2f);
        mCookieTrigge.Reset();
        isCookiesDown = false;
        
        target = animalOldPosTop;
        time = mAnimal.GetMoveNeedTime(target);
        tween = mAnimal.Move(target, "run");
        // The way back repeats the safe check, so the gold can still be picked up on the return if
        // the safe opened in the meantime.
        disTime = mAnimal.GetMoveNeedTime(mSafeBoxTrigge.mTriggerPos);
        yield return new WaitForSeconds(disTime);
        if (isSafeBoxOpen && !isMouseGetGold)
        {
            mAnimal.GetComponent<SkeletonGraphic>().Skeleton.SetSkin("B");
            isMouseGetGold = true;
        }
        yield return new WaitForSeconds(time-disTime);

        mAnimal.gameObject.SetActive(false);
        if (animalWillTrigger.Contains(mCookieTrigge))
        {
            animalWillTrigger.Remove(mCookieTrigge);
        }
        // The cookie becomes clickable only after the mouse is hidden again.
        cookiesCanClick = true;
        mAnimalState = MouseState.Hide;
        // Any other food still queued is handled next.
        StartCoroutine("CheckMousNextWait");
    }

    IEnumerator StartMouseDonutTrigger()
    {
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.mouseVoice);
        // Placed last in Bottom, so the mouse is drawn over the other basement props.
        mAnimal.transform.SetParent(bottomRoot);
        mAnimal.transform.SetAsLastSibling();
        mAnimal.mRt.anchoredPosition = animalOldPosBot;
        mAnimal.gameObject.SetActive(true);
        m_imgMouseShow.gameObject.SetActive(false);
        Vector2 target = mDonutTrigge.mTriggerPos;

        float time = mAnimal.GetMoveNeedTime(target);
        mAnimalState = MouseState.Run;
        Tweener tween = mAnimal.Move(target, "run");
        yield return new WaitForSeconds(time);

        // On arrival the mouse eats in a loop and counts as shown in the basement.
        mAnimal.PlayAnimNow("eat", true);
        mAnimalState = MouseState.ShowInBottom;

        // With the gold and a hurt character, the mouse stays eating in ShowInBottom for good,
        // since polling is not re-enabled; this is the state the gun ending waits for.
        if (isMouseGetGold && isPeopleHurt) {
            MSingleton<UIManager>.Ins.Open(PanelName.UIStoryPanel, MSingleton<LanguageManger>.Ins.GetText(187), false, true);
            yield break;
        }

        if (animalWillTrigger.Contains(mDonutTrigge))
        {
            animalWillTrigger.Remove(mDonutTrigge);
        }
        // Otherwise polling resumes, so CheckMouseShouldDo can send the mouse back early; if not,
        // it leaves after 5 s.
        needCheckMouse = true;
        yield return new WaitForSeconds(5.0f);
        StartCoroutine("StartMouseDonutBackTrigger");
    }

    IEnumerator StartMouseDonutBackTrigger()
    {
        // Run pauses polling during the return; the donut is reset as the mouse leaves, not when
        // it arrives.
        mAnimalState = MouseState.Run;
        float time = mAnimal.GetMoveNeedTime(animalOldPosBot);
        Tweener tween = mAnimal.Move(animalOldPosBot, "run");

        mDonutTrigge.Reset();
        isDonutDown = false;
        yield return new WaitForSeconds(time);
        mAnimal.gameObject.SetActive(false);
        donutCanClick = true;
        mAnimalState = MouseState.Hide;
        // The next queued food, if any, gets its hint and polling.
        StartCoroutine("CheckMousNextWait");
    }

    /// <summary>
    /// 射击游戏结束
    /// </summary>
    /// <returns></returns>
    IEnumerator StartEndStory()
    {
        // Input is locked and any open story text closed before the ending plays.
        MSingleton<UIManager>.Ins.Open(PanelName.LockPanel);
        if (MSingleton<UIManager>.Ins.IsPanelOpen(PanelName.UIStoryPanel)) {
            MSingleton<UIManager>.Ins.Close(PanelName.UIStoryPanel, false);
        }
        canClick = false;

        //播放射击动画
        m_btnGun.GetComponent<Animator>().SetTrigger("click");
        // After the gun animation, the police runs through the three waypoints in order, with each
        // wait taken from the computed travel time.
        yield return new WaitForSeconds(0.2f);
        mPolice.gameObject.SetActive(true);
        Vector2 target = storyPosXArry[0];
        float time = mPolice.GetMoveNeedTime(target);
        Tweener tween = mPolice.Move(target, "run");
        yield return new WaitForSeconds(time);
        mPolice.PlayAnimNow("hit",false);
        yield return new WaitForSeconds(0.84f);
        // After the hit, the first door is set to false and the police skin changes to "A".
        transform.Find("DragRoot/Viewport/Content/BtnDoorFirst").GetComponent<StateSwitchObj>().ChangeState(false,false);
        mPolice.GetComponent<SkeletonGraphic>().Skeleton.SetSkin("A");

        target = storyPosXArry[1];
        time = mPolice.GetMoveNeedTime(target);
        tween = mPolice.Move(target, "run");
        yield return new WaitForSeconds(time);
        mPolice.PlayAnimNow("idle", true);

        //上来的时候，让灯亮起来
        if (!isBottomLightOpen) {
            // The basement light switch is turned on only visually if it was off; the flag is left
            // as it was.
            yield return new WaitForSeconds(0.5f);
            mLightBotState.ChangeState(true, false);
            yield return new WaitForSeconds(0.8f);
        }
        //显示文字
        string str = MSingleton<LanguageManger>.Ins.GetText(192);
        // Texts 192 and 193 each stay up for 2 s before the next step.
        mPolice.ShowChat(str,false);


        yield return new WaitForSeconds(2.0f);
        mPolice.HideChat();

        target = storyPosXArry[2];
        time = mPolice.GetMoveNeedTime(target);
        tween = mPolice.Move(target, "run");
        yield return new WaitForSeconds(time);
        mPolice.PlayAnimNow("idle", true);
        str = MSingleton<LanguageManger>.Ins.GetText(193);
        mPolice.ShowChat(str,false);
        yield return new WaitForSeconds(2.0f);

        mPolice.HideChat();
        MSingleton<UIManager>.Ins.Close(PanelName.LockPanel, false);
        // The ending reports a win, which also stops every coroutine and tween through CleanAll.
        FinishedGame(true);
    }

    void AddWillTrigger(HvTriggerObj trigger) {
        // Calls with a single argument bind to this overload, so they leave emojiShowDic alone and
        // the task keeps whatever emoji choice it already had.
        if (!willTrigger.Contains(trigger)) {
            willTrigger.Add(trigger);
        }
    }

    void AddWillTrigger(HvTriggerObj trigger,int showEmoji = -1) {
        if (!willTrigger.Contains(trigger)) {
            willTrigger.Add(trigger);
        }

        // Same emoji rules as CheckTriggerObj: -1 keeps or adds true, 0 stores false, 1 stores
        // true.
        bool needShowEmoji = true;
        if (showEmoji == -1) {
            if (!emojiShowDic.ContainsKey(trigger)) {
                emojiShowDic.Add(trigger, needShowEmoji);
            }
        } else {
            showEmoji = Mathf.Clamp(showEmoji, 0, 1);
            if (showEmoji == 0) {
                needShowEmoji = false;
            }
            if (!emojiShowDic.ContainsKey(trigger)) {
                emojiShowDic.Add(trigger, needShowEmoji);
            } else {
                emojiShowDic[trigger] = needShowEmoji;
            }
        }
    }

    public override void FinishedGame(bool win)
    {
        // Clicks are blocked before cleanup, so no handler can start new work while the game shuts
        // down.
        canClick = false;

        //关闭所有协程
        CleanAll();
        //所有动画归位，本游戏不需要归位

        base.FinishedGame(win);

        //游戏结束时候的状态和信息
        if (win)
        {
            Debug.LogWarning("游戏完成！");
        }
        else
        {
            Debug.LogWarning("时间用尽！");
        }
    }

    void CleanAll()
    {
        // Emptying the queue keeps any later call to OnOneTriggerFinish from resuming old tasks.
        willTrigger.Clear();

        // Stops every coroutine on this component, whether started by name or not.
        StopAllCoroutines();
        // DOTween.KillAll stops every active tween in the application, not only this scene's,
        // without completing them.
        DOTween.KillAll(false);
    }
}

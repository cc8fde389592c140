/*
 * Runs a 3x3 tile puzzle. Four buttons each turn one 2x2 block of tiles a quarter turn clockwise.
 * The game is won when every tile named in either of two target sets has the same shape and an
 * equivalent angle. A turn moves the block's tiles under a pivot transform and tweens the pivot;
 * OnRotaTweenEnd then folds the turn into each tile's nowRota and reorders mItems and the sibling
 * order so the grid layout redraws them, and a win check follows. Init must run before ResetGame,
 * which scrambles the board with four unanimated turns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RobotLineGameCtrl : LittleGameCtrlBase
{
    /// <summary>
    /// Tile shape decides how angles compare in CheckNowMatchResult: a straight line matches every
    /// 180 degrees, a corner only every 360.
    /// </summary>
    public enum LineType
    {
        OneCorner,//左下拐角
        Line,//一字直线
    }

    private Transform mItemsRoot;
    private GridLayoutGroup mItemsGrid;

    private Transform mResultRoot;
    private Transform mResultRootTwo;

    /// <summary>
    /// Tiles in grid order. Index i is the slot a tile occupies and equals that tile's nowIndex;
    /// OnRotaTweenEnd rewrites both together after each turn.
    /// </summary>
    private RobotLineGameItem[] mItems;
    /// <summary>
    /// Two alternative target layouts. Each entry's nowIndex picks the grid slot it describes and
    /// its nowRota gives the wanted angle.
    /// </summary>
    private RobotLineGameItem[] mResultInfo;
    private RobotLineGameItem[] mResultInfoTwo;

    /// <summary>
    /// True while a block's turn tween plays; RotaGroup ignores new turns until the tween's
    /// completion clears it.
    /// </summary>
    private bool inTween;

    private GameObject R1Btn;
    private GameObject R2Btn;
    private GameObject R3Btn;
    private GameObject R4Btn;

    private int[][] BtnChangeIndex;

    private Transform root1;
    private Transform root2;
    private Transform root3;
    private Transform root4;

    private Dictionary<int, int[]> mRandomDic;

    private Animator mAnim;
    private Image imgStart;
    private Image imgEnd;
    public Sprite green;
    public Sprite red;

    /// <summary>
    /// Cleared when a button is pressed and set again only in the tween's completion, so one press
    /// animates one turn.
    /// </summary>
    bool canClick = true;

    public override void Init()
    {
        mItemsRoot = transform.Find("Group");
        mItemsGrid = mItemsRoot.GetComponent<GridLayoutGroup>();
        mResultRoot = transform.Find("ResultGroup");
        mResultRootTwo = transform.Find("ResultGroupTwo");

        mAnim=transform.GetComponent<Animator>();
        imgStart=transform.Find("ImageStart").GetComponent<Image>();
        imgEnd=transform.Find("ImageEnd").GetComponent<Image>();

        // The tiles come back in hierarchy order, and the grid lays children out in sibling order,
        // so each tile's starting nowIndex is its slot.
        mItems = mItemsRoot.GetComponentsInChildren<RobotLineGameItem>();
        mResultInfo = mResultRoot.GetComponentsInChildren<RobotLineGameItem>();
        mResultInfoTwo = mResultRootTwo.GetComponentsInChildren<RobotLineGameItem>();
        for(int i=0; i<mItems.Length; i++)
        {
            mItems[i].Init();
            mItems[i].nowIndex = i;
        }
        for(int i=0; i<mResultInfo.Length; i++)
        {
            mResultInfo[i].Init();
        }
        for (int i = 0; i < mResultInfoTwo.Length; i++)
        {
            mResultInfoTwo[i].Init();
        }

        // Allowed next scramble button for each previous one. Each entry lists the two blocks that
        // share two tiles with it, so a scramble never turns the same block twice in a row or
        // jumps to the diagonal block.
        mRandomDic = new Dictionary<int, int[]>();
        mRandomDic.Add(0, new int[] { 1, 2 });
        mRandomDic.Add(1, new int[] { 0, 3 });
        mRandomDic.Add(2, new int[] { 0, 3 });
        mRandomDic.Add(3, new int[] { 1, 2 });

        // Grid slots of each button's block, read as a 3-wide grid and listed top-left, top-right,
        // bottom-left, bottom-right; OnRotaTweenEnd relies on this order. Button 0 covers 0,1,3,4
        // and button 3 covers 4,5,7,8, so slot 4 belongs to all four blocks.
        BtnChangeIndex = new int[4][];
        BtnChangeIndex[0] = new int[] { 0, 1, 3, 4 };
        BtnChangeIndex[1] = new int[] { 1, 2, 4, 5 };
        BtnChangeIndex[2] = new int[] { 3, 4, 6, 7 };
        BtnChangeIndex[3] = new int[] { 4, 5, 7, 8 };

        R1Btn = transform.Find("ButtonR1").gameObject;
        R2Btn = transform.Find("ButtonR2").gameObject;
        R3Btn = transform.Find("ButtonR3").gameObject;
        R4Btn = transform.Find("ButtonR4").gameObject;

        // All four buttons share one handler, which tells them apart by comparing the clicked
        // object.
        UIEventListener.Get(R1Btn).onClick += OnRotaBtnClick;
        UIEventListener.Get(R2Btn).onClick += OnRotaBtnClick;
        UIEventListener.Get(R3Btn).onClick += OnRotaBtnClick;
        UIEventListener.Get(R4Btn).onClick += OnRotaBtnClick;

        root1 = transform.Find("Root1");
        root2 = transform.Find("Root2");
        root3 = transform.Find("Root3");
        root4 = transform.Find("Root4");
    }

    void OnRotaBtnClick(GameObject go)
    {
        if (!canClick || isGameFinish)
            return;
        // Further presses stay blocked until the turn's tween completes, since only RotaGroup's
        // completion callback sets this back.
        canClick = false;
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.RotaLineVoice);
        if (go == R1Btn)
        {
            RotaGroup(BtnChangeIndex[0], root1);

        }
        else if (go == R2Btn)
        {
            RotaGroup(BtnChangeIndex[1], root2);
        }
        else if (go == R3Btn)
        {
            RotaGroup(BtnChangeIndex[2], root3);
        }
        else if (go == R4Btn)
        {
            RotaGroup(BtnChangeIndex[3], root4);
        }
    }

    /// <summary>
    /// Turns one block clockwise. Its four tiles are reparented under trans and the pivot is
    /// tweened, or the result is applied at once when showTween is false. OnRotaTweenEnd then
    /// records the new angles and slots, and a win check follows.
    /// </summary>
    void RotaGroup(int[] rota, Transform trans, bool showTween=true)
    {
        if (inTween)
            return;

        // The layout is disabled so it does not shift the remaining children while four tiles are
        // outside the grid. It is re-enabled once they are back and re-sorted.
        mItemsGrid.enabled = false;
        RobotLineGameItem[] items = new RobotLineGameItem[4];
        for (int i = 0; i < 4; i++)
        {
            items[i] = mItems[rota[i]];
            items[i].transform.SetParent(trans);
        }
        if (showTween)
        {
            inTween = true;
            // The pivot starts at zero, so tweening its local z to -90 over one second is a
            // quarter turn clockwise on screen.
            var tween = trans.DOLocalRotate(new Vector3(0, 0, -90), 1f);
            tween.onComplete = () =>
            {
                OnRotaTweenEnd(rota, items);
                // The pivot is zeroed only after the tiles were reparented back, so it is ready
                // for the next turn. The tiles keep their turned look because SetParent keeps
                // world rotation by default.
                trans.localEulerAngles = Vector3.zero;
                mItemsGrid.enabled = true;
                canClick = true;
                inTween = false;

                //检测其是否达成胜利
                CheckWin();
            };
        }
        else
        {
            OnRotaTweenEnd(rota,items);
            // Without a tween the pivot never turned, so each tile's angle is set directly from
            // its updated nowRota.
            for(int i=0; i<mItems.Length; i++)
            {
                mItems[i].transform.localEulerAngles = new Vector3(0, 0, mItems[i].nowRota);
            }
            mItemsGrid.enabled = true;
            CheckWin();
        }
    }

    //旋转到达之后执行的方法
    void OnRotaTweenEnd(int[] rota , RobotLineGameItem[] items)
    {
        // Each tile gains -90 degrees, wrapped only on reaching exactly -360. An inspector angle
        // of 90 thus goes 0, -90, -180, -270, then back to 0.
        for (int i = 0; i < 4; i++)
        {
            items[i].nowRota -= 90;
            if (items[i].nowRota == -360)
                items[i].nowRota = 0;
            items[i].transform.SetParent(mItemsRoot);
        }
        // Clockwise slot cycle: top-left takes the old bottom-left, top-right the old top-left,
        // bottom-right the old top-right, and bottom-left the old bottom-right. For block 0,1,3,4
        // the tile in slot 3 moves to 0, 0 to 1, 1 to 4 and 4 to 3.
        var topRight = items[1];
        mItems[rota[0]] = items[2];
        mItems[rota[0]].nowIndex = rota[0];
        mItems[rota[1]] = items[0];
        mItems[rota[1]].nowIndex = rota[1];
        mItems[rota[3]] = topRight;
        mItems[rota[3]].nowIndex = rota[3];
        mItems[rota[2]] = items[3];
        mItems[rota[2]].nowIndex = rota[2];
        // Sibling order is rewritten to match mItems, so the re-enabled grid layout places each
        // tile in its new slot.
        for (int i = 0; i < mItems.Length; i++)
        {
            mItems[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Does the same turn as RotaGroup's untweened path, but without the inTween guard or a win
    /// check, so scrambling cannot end the game.
    /// </summary>
    void RotaGroupWithNothing(int[] rota, Transform trans)
    {
        mItemsGrid.enabled = false;
        RobotLineGameItem[] items = new RobotLineGameItem[4];
        for (int i = 0; i < 4; i++)
        {
            items[i] = mItems[rota[i]];
            items[i].transform.SetParent(trans);
        }
        OnRotaTweenEnd(rota, items);
        for (int i = 0; i < mItems.Length; i++)
        {
            mItems[i].transform.localEulerAngles = new Vector3(0, 0, mItems[i].nowRota);
        }
        mItemsGrid.enabled = true;
    }

    public override void ResetGame()
    {
        base.ResetGame();
        isGameFinish = false;
        canClick = true;
        inTween = false;
        imgStart.sprite=green;
        imgEnd.sprite=red;

        mAnim.Play("idle");

        // The scramble is applied on top of the tiles' current layout, since tiles are never
        // returned to their starting slots.
        RandomStartRota();
    }

    /// <summary>
    /// 随机初始状态
    /// </summary>
    void RandomStartRota()
    {
        // Four chained turns. Starting from lastBtn 0 the first button is 1 or 2, and each later
        // one is drawn from mRandomDic of the previous, e.g. 2, 3, 1, 0.
        int rotaTimes = 4;
        int lastBtn = 0;
        for (int i = 0; i < rotaTimes; i++)
        {
            int[] nextBtns = mRandomDic[lastBtn];
            int randomIndex = Random.Range(0, nextBtns.Length);
            int finalIndex = nextBtns[randomIndex];
            Debug.Log(string.Format("第{0}次旋转了按钮{1}", i, finalIndex));
            if (finalIndex == 0)
                RotaGroupWithNothing(BtnChangeIndex[0], root1);
            else if (finalIndex == 1)
                RotaGroupWithNothing(BtnChangeIndex[1], root2);
            else if (finalIndex == 2)
                RotaGroupWithNothing(BtnChangeIndex[2], root3);
            else if (finalIndex == 3)
                RotaGroupWithNothing(BtnChangeIndex[3], root4);
            lastBtn = finalIndex;
        }
        // If the scramble landed on either target layout, the method calls itself to apply four
        // more turns on top, repeating until the board is unsolved.
        if (CheckCanWinNow())
        {
            //点开游戏之后立即出现目标随机结果时，检测触发则重新随机一次
            Debug.Log("防止随机完成的意外保护被触发了0.0");
            RandomStartRota();
        }

    }

    private void Update()
    {
    }

    public bool CheckCanWinNow()
    {
        if (CheckNowMatchResult(mResultInfo))
            return true;
        if (CheckNowMatchResult(mResultInfoTwo))
            return true;
        return false;
    }

    //胜利条件检测：先检测当前位置的线路形状是否与目标线路形状一致，再检测旋转角度（直线关于180取余，拐角关于360取余）
    public bool CheckNowMatchResult(RobotLineGameItem[] resultInfo)
    {
        // Every target entry must match: any mismatch returns false at once, and an empty set
        // counts as a match.
        for (int i = 0; i < resultInfo.Length; i++)
        {
            var target = resultInfo[i];
            // The target's nowIndex picks which grid slot it is compared with.
            var current = mItems[target.nowIndex];

            if (current.type != target.type || current.nowIndex != target.nowIndex)
                return false;

            // A straight line looks the same after a half turn, so angles need only differ by a
            // multiple of 180: current -270 against target 90 differs by 360 and passes. A corner
            // at -90 against target 90 differs by 180 and fails its 360 test.
            if (current.type == LineType.Line && Mathf.Abs(current.nowRota - target.nowRota) % 180 != 0)
                return false;
            if (current.type == LineType.OneCorner && Mathf.Abs(current.nowRota - target.nowRota) % 360 != 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 检测是否完成
    /// </summary>
    public void CheckWin()
    {
        if (CheckCanWinNow())
        {
            // The coroutine is started by name, so the method must keep the name StartEndAnim.
            StartCoroutine("StartEndAnim");
        }
    }

    IEnumerator StartEndAnim()
    {
        imgEnd.sprite=green;
        EventDispatcher.Trigger(Events.GameEvent.InLittleGameStory, true);
        mAnim.SetTrigger("finish");
        // Setting isGameFinish here stops further button presses during the ending.
        isGameFinish = true;
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.wiringSuccess);
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.robotLineFinish);

        // FinishedGame(true) is reported only after this fixed wait following the finish trigger.
        yield return new WaitForSeconds(4.17f);

        FinishedGame(true);
    }

    /// <summary>
    /// Adds only a log line on top of the base handling, choosing the message by win.
    /// </summary>
    public override void FinishedGame(bool win)
    {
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
}

/*
 * Runs a needle-threading minigame with allLv stages. In each stage a Body is moved left and right
 * by held buttons through its Rigidbody2D velocity, while an ImageBottom target slides back and
 * forth between two points. The up button freezes the current target and compares its horizontal
 * gap to the needle. A hit drops the needle to that stage's height and advances step, and a miss
 * plays an error and loses. ResetGame must run before play, because it starts the tweens that
 * OnUpClick pauses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

/// <summary>
/// 针穿线
/// </summary>
public class UpNeedleGameCtrl:LittleGameCtrlBase
{

    /// <summary>
    /// 全部关卡数量
    /// </summary>
    public int allLv = 3;
    private GameObject leftBtn;
    private GameObject rightBtn;
    private GameObject upBtn;
    /// <summary>
    /// Horizontal speed given to the current stage's Body while a direction button is held.
    /// </summary>
    private float force = 3f;
    private int step;
    /// <summary>
    /// Only the first entry is read: the largest horizontal gap, in posCheck's parent space, that
    /// still counts as a hit.
    /// </summary>
    public float[] passRange;
    public Rigidbody2D[] bodys;
    public RectTransform[] passRects;
    public float speedUp = 0.5f;
    private DG.Tweening.Tweener[] pathTweenr;

    /// <summary>
    /// Per stage, the L and R markers that bound the random start x of that stage's Body.
    /// </summary>
    private Dictionary<int, RectTransform[]> bodyMoveRange;
    /// <summary>
    /// Per stage, the point1 and point2 local positions the target tween moves between.
    /// </summary>
    private Dictionary<int, Vector3[]> passMoveRange;
    private RectTransform mNeedle;
    private Animator needleAnimator;
    private bool isInNeedleAnim;
    private Vector2 needleOldPos;
    /// <summary>
    /// Needle drop height per stage, indexed by step, so it needs at least allLv entries.
    /// </summary>
    private float[] yPos;
    private Transform posCheck;
    public Animator mAnim;

    private void Awake()
    {
      
    }

    public override void Init()
    {
        base.Init();
        leftBtn = transform.Find("ButtonL").gameObject;
        rightBtn = transform.Find("ButtonR").gameObject;
        upBtn = transform.Find("ButtonUp").gameObject;
        mNeedle = transform.Find("ImageNeedle").GetComponent<RectTransform>();
        needleAnimator = mNeedle.GetComponent<Animator>();
        posCheck = transform.Find("PosCheck");
        needleOldPos = mNeedle.anchoredPosition;
        mAnim = transform.GetComponent<Animator>();
        passRange = new float[] { 11,  11};
        bodys = new Rigidbody2D[allLv];
        passRects = new RectTransform[allLv];
        pathTweenr = new DG.Tweening.Tweener[allLv];
        yPos = new float[] { -337,  -242, -138 };

        bodyMoveRange = new Dictionary<int, RectTransform[]>();
        passMoveRange = new Dictionary<int, Vector3[]>();
        for (int i = 0; i < allLv; i++)
        {
            var rootTrans = transform.Find("Bg" + (i + 1));
            bodys[i] = rootTrans.Find("Body").GetComponent<Rigidbody2D>();
            passRects[i] = bodys[i].transform.Find("ImageBottom").GetComponent<RectTransform>() ;
            var PosRange = new RectTransform[2];
            PosRange[0] = rootTrans.Find("L").GetComponent<RectTransform>();
            PosRange[1] = rootTrans.Find("R").GetComponent<RectTransform>();
            bodyMoveRange.Add(i, PosRange);

            var posPath = new Vector3[2];
            posPath[0] = bodys[i].transform.Find("point1").transform.localPosition;
            posPath[1] = bodys[i].transform.Find("point2").transform.localPosition;

            passMoveRange.Add(i, posPath);

        }
        UIEventListener.Get(leftBtn.gameObject).onPointerDown += OnDirectionBtnPress;
        UIEventListener.Get(rightBtn.gameObject).onPointerDown += OnDirectionBtnPress;
        UIEventListener.Get(leftBtn.gameObject).onPointerUp += OnDirectionBtnUp;
        UIEventListener.Get(rightBtn.gameObject).onPointerUp += OnDirectionBtnUp;
        UIEventListener.Get(upBtn.gameObject).onClick += OnUpClick;
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();
    }

    /// <summary>
    /// 开始全部背景移动
    /// </summary>
    private void StartAllBodyMove()
    {
        for (int i = 0; i < allLv; i++)
        {
            // Tweens are built once. With speedUp 0.5, stage 0 takes 2 s per leg, stage 1 takes
            // 1.5 s and stage 2 takes 1 s, looping back and forth forever. Later calls resume a
            // paused tween from where it stopped.
            if (pathTweenr[i] == null)
            {
                var paths = passMoveRange[i];
                pathTweenr[i] = passRects[i].transform.DOLocalPath(paths, 2 - speedUp * i, PathType.Linear, PathMode.Full3D).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            }
            else
                pathTweenr[i].Play();
        }   
    }

    

    /// <summary>
    /// 随机开始位置
    /// </summary>
    private void RandomBodyStartPos()
    {
        for (int i = 0; i < allLv; i++)
        {
            var rootRects = bodyMoveRange[i];
            // Picks a float x between the L and R markers; the body keeps its y.
            var xPos = UnityEngine.Random.Range(rootRects[0].anchoredPosition.x, rootRects[1].anchoredPosition.x);

            RectTransform bodyRect = bodys[i].transform.GetComponent<RectTransform>();
            Vector2 bodyPos = bodyRect.anchoredPosition;
            bodyPos.x = xPos;
            bodyRect.anchoredPosition = bodyPos;
        }
    }


    /// <summary>
    /// 左右移动
    /// </summary>
    private void OnDirectionBtnPress(GameObject go, PointerEventData eventData)
    {
        // Only the body of the current step moves. Input is ignored while the needle drops or
        // shows a miss, or after the game ends.
        if (isInNeedleAnim || isGameFinish)
            return; // 在播放针顺利通过动画
        if (go == leftBtn)
        {
            bodys[step].velocity = new Vector2(-force, 0);
        }
        else if (go == rightBtn)
        {
            bodys[step].velocity = new Vector2(force, 0);
        }
    }

    private void OnDirectionBtnUp(GameObject go, PointerEventData eventData)
    {
        if (isGameFinish)
            return;
        // Releasing either button stops the current body, even during the needle animation.
        bodys[step].velocity = Vector2.zero;
    }

    /// <summary>
    /// 穿线
    /// </summary>
    private void OnUpClick(GameObject obj)
    {
        if (isInNeedleAnim || isGameFinish)
            return;

        // Copying the target's world position onto posCheck expresses it in posCheck's local
        // space, so its x can be compared with the needle's local x when both share a parent.
        // Example: a target at local x 105 and the needle at 100 give 5, a hit; a target at 120
        // gives 20, above 11, a miss.
        posCheck.position = passRects[step].position;
        var xDis = Mathf.Abs(posCheck.localPosition.x - mNeedle.transform.localPosition.x);
        // The target freezes in both outcomes, so it stays where it was judged.
        pathTweenr[step].Pause();
        var tarY = yPos[step];
        if (xDis <= passRange[0])
        {
            isInNeedleAnim = true;
            // On a hit the needle moves down to this stage's y over 0.8 s, and only then does step
            // advance, so the next stage's body takes input after the drop.
            mNeedle.DOLocalMoveY(tarY, 0.8f).onComplete = () =>
            {
                step += 1;
                isInNeedleAnim = false;
                CheckWin();
            };
        }
        else //匹配错误
        {
            // A miss plays the error animation, then loses after 0.8 s; input is blocked meanwhile.
            isInNeedleAnim = true;
            StartCoroutine("ErrorPlay");
        }
    }


    /// <summary>
    /// Input stays blocked during the 0.8 s error animation, and then the game ends as lost.
    /// </summary>
    IEnumerator ErrorPlay()
    {
        AudioManager.Ins.PlaySound(AudioName.errorWarning);
        needleAnimator.SetTrigger("play");
        yield return new WaitForSeconds(0.8f);
        isInNeedleAnim = false;
        FinishedGame(false);
    }


    /// <summary>
    /// 重置游戏
    /// </summary>
    public override void ResetGame()
    {
        // Restores step, needle position and the idle animation, then randomises the bodies and
        // starts or resumes every stage's tween.
        base.ResetGame();
        isGameFinish = false;
        isInNeedleAnim = false;
        step = 0;
        mNeedle.anchoredPosition = needleOldPos;
        mAnim.Play("idle");
        RandomBodyStartPos();
        StartAllBodyMove();
    }

    /// <summary>
    /// 检查是否通关
    /// </summary>
    private void CheckWin()
    {
        // step reaches allLv only after the last stage's drop, for example after the third hit
        // when allLv is 3.
        if (step == allLv)
        {
            StartCoroutine(nameof(StartEndAnim));

        }
    }

    IEnumerator StartEndAnim()
    {
        EventDispatcher.Trigger<bool>(Events.GameEvent.InLittleGameStory, true);
        mAnim.SetTrigger("finish");
        // Setting this before the 0.5 s wait blocks all input while the finish animation plays.
        isGameFinish = true;
        yield return new WaitForSeconds(0.5f);
        FinishedGame(true);
    }



    /// <summary>
    /// 游戏完成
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
            Debug.LogWarning("开锁失败！");

        }
        // Pausing keeps the tween objects, so StartAllBodyMove resumes them after the next
        // ResetGame.
        for (int i = 0; i < allLv; i++)
        {
            if (pathTweenr[i] != null)
                pathTweenr[i].Pause();
        }
    }
}

/*
 * Runs a one-stroke puzzle on a w×h grid of cells. The player presses on the Start cell and drags
 * through adjacent Empty cells, and each step lights the cell and shows a connector line. The game
 * is won once the path covers every non-Stone cell. Init maps child cells to row and column
 * indices and hooks pointer events, while Update tracks the press state that onPointerEnter
 * requires. nowSelectItem is the head of the stroke, lastSelectItem is the cell before it, and
 * nowSelectedList holds the whole path in order. Lines are created on first use and afterwards
 * only shown or hidden, so their dictionary outlives resets.
 */
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class OneStrokeGameCtrl : LittleGameCtrlBase
{
    public enum ItemType
    {
        Empty,
        Stone,
        Start
    }
    /// <summary>
    /// Orientation of a connector: H is chosen when the two cells differ by one row, W when they
    /// differ by one column.
    /// </summary>
    public enum LineType
    {
        H,
        W
    }
    /// <summary>
    /// Ordered pair of cell indices used as a line-dictionary key; as a struct it compares by its
    /// two fields, so (a,b) and (b,a) are different keys.
    /// </summary>
    public struct TwoPosIndex
    {
        public Vector2 pos1;
        public Vector2 pos2;
    }
    public int w = 7;
    public int h = 6;
    /// <summary>
    /// Overwritten in Init with the number of non-Stone cells, Start included.
    /// </summary>
    public int winCount = 42;
    Transform mItemsRoot;
    OneStrokeGameItem[,] mItems;
    /// <summary>
    /// Cell the stroke came from; null right after a press and after a one-step backtrack through
    /// the branch that re-enters it.
    /// </summary>
    OneStrokeGameItem lastSelectItem;
    OneStrokeGameItem nowSelectItem;
    public bool inPress = false;
    List<OneStrokeGameItem> nowSelectedList;

    Transform mLinesRoot;
    GameObject hLinePrefab;
    GameObject wLinePrefab;
    /// <summary>
    /// Lines keyed by cell pair, then by orientation; each line is stored under both orderings of
    /// its pair so either direction of travel finds it.
    /// </summary>
    Dictionary<TwoPosIndex, Dictionary<LineType, OneStrokeLineItem>> mLineDic;
    public Sprite green;
    public Sprite blue;

    void Awake()
    {
    }
    public override void Init()
    {
        base.Init();
        mItemsRoot = transform.Find("Grid");
        mLinesRoot = transform.Find("Lines");
        nowSelectedList = new List<OneStrokeGameItem>();
        mLineDic = new Dictionary<TwoPosIndex, Dictionary<LineType, OneStrokeLineItem>>();

        // Assumes at least w*h cells under the Grid root, in row-major order.
        OneStrokeGameItem[] cells = mItemsRoot.GetComponentsInChildren<OneStrokeGameItem>();
        mItems = new OneStrokeGameItem[h, w];
        int winCounterTemp = 0;
        for (int i = 0; i < w * h; i++)
        {
            cells[i].Init();
            // Row-major index: with w = 7, child 9 gets row 1, column 2.
            cells[i].posIndex = new Vector2(i / w, i % w);
            UIEventListener.Get(cells[i].gameObject).onPointerEnter += onPointerEnter;
            UIEventListener.Get(cells[i].gameObject).onPointerDown += onPointerDown;
            if (cells[i].type != ItemType.Start)
            {
                cells[i].selected = false;
                cells[i].UpdateUI();
            }
            else
            {
                // Clicking Start wipes the whole path, so the next press on Start begins a fresh
                // stroke.
                UIEventListener.Get(cells[i].gameObject).onClick += CleanALlSelected;
            }
            // Start counts toward the win total because a stroke begun on Start puts it first in
            // the path list; a 7×6 grid with 4 stones gives 38.
            if (cells[i].type != ItemType.Stone)
            {
                winCounterTemp += 1;
            }
        }
        winCount = winCounterTemp;
        hLinePrefab = transform.Find("HLinePrefab").gameObject;
        wLinePrefab = transform.Find("WLinePrefab").gameObject;
    }

    public override void ResetGame()
    {
        base.ResetGame();
        isGameFinish = false;
        // The win animation leaves path sprites on blue; this sets Start cells back to blue and
        // Empty cells back to green before they are cleared.
        for (int i = 0; i < nowSelectedList.Count; i++)
        {
            var cell = nowSelectedList[i];
            if (cell.type == ItemType.Start)
            {
                cell.mSelectObjImage.sprite = blue;
            }
            else if (cell.type == ItemType.Empty)
            {
                cell.mSelectObjImage.sprite = green;
            }
        }
        CleanALlSelected();
        nowSelectedList.Clear();
        nowSelectItem = null;
        lastSelectItem = null;
    }
    /// <summary>
    /// Deselects path cells and hides every line without destroying them; the optional GameObject
    /// parameter lets it serve as a click handler.
    /// </summary>
    void CleanALlSelected(GameObject obj = null)
    {
        for (int i = 0; i < nowSelectedList.Count; i++)
        {
            nowSelectedList[i].selected = false;
            nowSelectedList[i].UpdateUI();
        }
        foreach (var item in mLineDic)
        {
            foreach (var one in item.Value)
            {
                one.Value.gameObject.SetActive(false);
            }
        }
        nowSelectedList.Clear();
    }
    void CheckWin()
    {
        Debug.Log(nowSelectedList.Count.ToString()+"--"+winCount.ToString());
        // Only reached after a line is drawn, since LineTwoPoints is its only caller.
        if (nowSelectedList.Count == winCount)
        {
            StartCoroutine("StartEndAnim");
        }
    }
    /// <summary>
    /// Blinks the path blue/green five times at 0.2 s each (about 1 s) before reporting the win;
    /// isGameFinish is set first, so the path cannot be changed meanwhile.
    /// </summary>
    IEnumerator StartEndAnim()
    {
        EventDispatcher.Trigger<bool>(Events.GameEvent.InLittleGameStory,true);
        isGameFinish = true;
        ChangeAllSlectedItemColor(blue);
        yield return new WaitForSeconds(0.2f);
        ChangeAllSlectedItemColor(green);
        yield return new WaitForSeconds(0.2f);
        ChangeAllSlectedItemColor(blue);
        yield return new WaitForSeconds(0.2f);
        ChangeAllSlectedItemColor(green);
        yield return new WaitForSeconds(0.2f);
        ChangeAllSlectedItemColor(blue);
        yield return new WaitForSeconds(0.2f);
        FinishedGame(true);
    }
    void ChangeAllSlectedItemColor(Sprite newSprite)
    {
        for (int i = 0; i < nowSelectedList.Count; i++)
        {
            nowSelectedList[i].mSelectObjImage.sprite = newSprite;
        }
    }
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
    void onPointerEnter(GameObject go, PointerEventData eventData)
    {
        // Steps count only while a touch has been seen down and the game is still running.
        if (!inPress || isGameFinish)
        {
            return;
        }
        OneStrokeGameItem item = go.GetComponent<OneStrokeGameItem>();
        if (lastSelectItem != null)
        {
            // Re-entering the previous cell undoes the last step: the head is removed and its line
            // hidden. lastSelectItem becomes null, so a further step back goes through the tail
            // check below.
            if (item == lastSelectItem)
            {
                nowSelectItem.selected = false;
                nowSelectItem.UpdateUI();
                if (nowSelectedList.Contains(nowSelectItem))
                {
                    nowSelectedList.Remove(nowSelectItem);
                }
                HideLineInTwoPoints(nowSelectItem, lastSelectItem);
                lastSelectItem = null;
                nowSelectItem = item;
            }
            else if (item != lastSelectItem && item != nowSelectItem)
            {
                if (CheckIsNearAndCanSelected(nowSelectItem, item))
                {
                    item.selected = true;
                    item.UpdateUI();
                    if (!nowSelectedList.Contains(item))
                    {
                        nowSelectedList.Add(item);
                    }
                    // Order matters: the old head becomes lastSelectItem before the new cell
                    // replaces it, and the line is drawn between them.
                    lastSelectItem = nowSelectItem;
                    nowSelectItem = item;
                    LineTwoPoints(item, lastSelectItem);
                }
            }
        }
        else if (lastSelectItem == null && nowSelectItem != null)
        {
            if (CheckIsNearAndCanSelected(nowSelectItem, item))
            {
                item.selected = true;
                item.UpdateUI();
                if (!nowSelectedList.Contains(item))
                {
                    nowSelectedList.Add(item);
                }
                lastSelectItem = nowSelectItem;
                nowSelectItem = item;
                LineTwoPoints(item, lastSelectItem);
            }
            else
            {
                // When the head is the tail of the path, entering the second-to-last path cell
                // steps back one cell. Example: with path A,B,C and head C, entering B removes C,
                // hides line C–B and makes B the head with A as the previous cell.
                if (IsTheEndItem(nowSelectItem))
                {
                    if (nowSelectedList.Contains(item) && CheckISNear(item, nowSelectItem)&& (item == GetTheLastEndItem()))
                    {
                        nowSelectItem.selected = false;
                        nowSelectItem.UpdateUI();
                        if (nowSelectedList.Contains(nowSelectItem))
                        {
                            nowSelectedList.Remove(nowSelectItem);
                        }
                        HideLineInTwoPoints(nowSelectItem, item);
                        nowSelectItem = item;
                        // Read after the removal, so it is the new second-to-last cell, or null
                        // when only one cell remains.
                        lastSelectItem = GetTheLastEndItem();
                    }
                }
            }
        }
        Debug.Log(go.name + "--" + item.posIndex + "-" + eventData.delta);
    }
    bool CheckIsNearAndCanSelected(OneStrokeGameItem start,OneStrokeGameItem next)
    {
        // Start and Stone cells can never be stepped into, nor can any cell already on the path.
        if (next.type == ItemType.Empty && !nowSelectedList.Contains(next))
        {
            return CheckISNear(start, next);
        }
        return false;
    }
    bool CheckISNear(OneStrokeGameItem start, OneStrokeGameItem next)
    {
        // posIndex holds whole numbers, so these are exact row and column distances.
        int rowDiff = Mathf.Abs(Mathf.FloorToInt(start.posIndex.x - next.posIndex.x));
        int colDiff = Mathf.Abs(Mathf.FloorToInt(start.posIndex.y - next.posIndex.y));
        // True only for the four orthogonal neighbours: (2,3) to (2,4) passes, while the diagonal
        // (2,3) to (3,4) does not.
        if (rowDiff == 0 && colDiff == 1 || rowDiff == 1 && colDiff == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    void onPointerDown(GameObject go, PointerEventData eventData)
    {
        if (isGameFinish)
        {
            return;
        }
        OneStrokeGameItem item = go.GetComponent<OneStrokeGameItem>();
        // && binds before ||, so a stroke starts either on Start with an empty path, or on the
        // path's tail while no stroke is held, which resumes the path.
        if (item.type == ItemType.Start&& nowSelectedList.Count==0 || (nowSelectItem == null&& IsTheEndItem(item)))
        {
            nowSelectItem = item;
            if (!nowSelectedList.Contains(item))
            {
                nowSelectedList.Add(item);
                // Returns early only when the cell was newly added; otherwise execution falls
                // through to the log.
                return;
            }
        }
        Debug.Log(go.name + "--" + item.posIndex + "-" + eventData.delta);
    }
    //判断是否为最后一个选择好的item
    bool IsTheEndItem(OneStrokeGameItem item)
    {
        if (!nowSelectedList.Contains(item))
        {
            return false;
        }
        // Membership is checked first, so an empty list is never indexed at -1.
        var end = nowSelectedList[nowSelectedList.Count-1];
        if (end == item)
        {
            return true;
        }
        return false;
    }
    OneStrokeGameItem GetTheLastEndItem()
    {
        // A path of one cell has no previous cell to return to.
        if (nowSelectedList.Count<2)
        {
            return  null;
        }
        return nowSelectedList[nowSelectedList.Count - 2];
    }
    void Update()
    {
        if (isGameFinish)
        {
            return;
        }
        // Only a single touch that has begun or moved turns pressing on; multi-touch leaves
        // inPress unchanged.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)//判断屏幕被触摸
            {
                inPress = true;
            }
        }

        // Releasing drops the head and previous cell but keeps the path, which a new press on its
        // tail resumes.
        if (Input.GetMouseButtonUp(0))
        {
            inPress = false;
            if (nowSelectItem != null)
            {
                nowSelectItem = null;
            }
            if (lastSelectItem != null)
            {
                lastSelectItem = null;
            }
        }
    }

    void LineTwoPoints(OneStrokeGameItem start,OneStrokeGameItem next)
    {
        int rowDiff = Mathf.Abs(Mathf.FloorToInt(start.posIndex.x - next.posIndex.x));
        int colDiff = Mathf.Abs(Mathf.FloorToInt(start.posIndex.y - next.posIndex.y));
        var linePrefab = hLinePrefab;
        var myLineType = LineType.H;
        // Example: cells (2,3) and (2,4) differ by one column and get the W prefab; (2,3) and
        // (3,3) keep the H default.
        if (colDiff==1 && rowDiff == 0)
        {
            linePrefab = wLinePrefab;
            myLineType = LineType.W;
        }
        TwoPosIndex twoPos = new TwoPosIndex()
        {
            pos1 = start.posIndex
            ,
            pos2 = next.posIndex
        };
        // Only this ordering is checked, because the reverse-order entry is written alongside it
        // and exists whenever this one does.
        if (!mLineDic.ContainsKey(twoPos) || !mLineDic[twoPos].ContainsKey(myLineType))
        {
            GameObject line = Instantiate(linePrefab, mLinesRoot);
            // The line sits at the midpoint of the two cells: anchored x values 0 and 100 place it
            // at 50.
            float x = (start.rectTrans.anchoredPosition.x + next.rectTrans.anchoredPosition.x) / 2;
            float y = (start.rectTrans.anchoredPosition.y + next.rectTrans.anchoredPosition.y) / 2;
            line.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            line.SetActive(true);
            OneStrokeLineItem lineItem = line.GetComponent<OneStrokeLineItem>();
            lineItem.type = myLineType;
            TwoPosIndex twoPos1 = new TwoPosIndex()
            {
                pos1 = start.posIndex
                ,
                pos2 = next.posIndex
            };
            if (!mLineDic.ContainsKey(twoPos1))
            {
                Dictionary<LineType, OneStrokeLineItem> lineByType = new Dictionary<LineType, OneStrokeLineItem>();
                lineByType.Add(myLineType, lineItem);
                mLineDic.Add(twoPos1, lineByType);
            }
            else
            {
                if (!mLineDic[twoPos1].ContainsKey(myLineType))
                {
                    mLineDic[twoPos1].Add(myLineType, lineItem);
                }
                else
                {
                    mLineDic[twoPos1][myLineType] = lineItem;
                }
            }
            TwoPosIndex twoPos2 = new TwoPosIndex()
            {
                pos1 = next.posIndex
                ,
                pos2 = start.posIndex
            };
            if (!mLineDic.ContainsKey(twoPos2))
            {
                Dictionary<LineType, OneStrokeLineItem> lineByType = new Dictionary<LineType, OneStrokeLineItem>();
                lineByType.Add(myLineType, lineItem);
                mLineDic.Add(twoPos2, lineByType);
            }
            else
            {
                if (!mLineDic[twoPos2].ContainsKey(myLineType))
                {
                    mLineDic[twoPos2].Add(myLineType, lineItem);
                }
                else
                {
                    mLineDic[twoPos2][myLineType] = lineItem;
                }
            }
        }
        else
        {
            mLineDic[twoPos][myLineType].gameObject.SetActive(true);
        }
        // The sound and win check run for both new and reused lines.
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickChallenge);
        CheckWin();
    }
    void HideLineInTwoPoints(OneStrokeGameItem start, OneStrokeGameItem next)
    {
        TwoPosIndex twopos = new TwoPosIndex()
        {
            pos1 = start.posIndex
            ,
            pos2 = next.posIndex
        };
        // Pairs that were never connected have no entry, so there is nothing to hide.
        if (!mLineDic.ContainsKey(twopos))
        {
            return;
        }
        int rowDiff = Mathf.Abs(Mathf.FloorToInt(start.posIndex.x - next.posIndex.x));
        int colDiff = Mathf.Abs(Mathf.FloorToInt(start.posIndex.y - next.posIndex.y));
        var myLineType = LineType.H;
        if (colDiff == 1 && rowDiff == 0)
        {
            myLineType = LineType.W;
        }
        if (mLineDic[twopos].ContainsKey(myLineType))
        {
            mLineDic[twopos][myLineType].gameObject.SetActive(false);
        }
        else
        {
            // Logs when the pair is known but has no line of this orientation.
            Debug.Log("不在线字典内!!!");
        }
    }
}

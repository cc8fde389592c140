/*
 * Runs a fill-in number grid of w by h cells. The player selects an empty cell, which lights up
 * the other cells of its row and column, then presses a number button to write that button's label
 * into the cell. Each cell's expected answer is the text it starts with. The game is won when
 * every empty cell's value equals its answer as a string. Init pairs the highlight objects and the
 * cells with grid coordinates by child order and names both x_y, which lets selection leave the
 * chosen cell's own highlight off. ResetGame clears the selection and every entered value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SudokuGameCtrl : LittleGameCtrlBase
{
    public enum ItemType
    {
        Empty,
        Stone,
    }

    public int w = 6, h = 6;
    private Transform mItemsRoot;
    private Transform mSelectEffectRoot;
    private SudokuItem[,] mItems;
    private SudokuItem nowSelectItem;
    private List<SudokuItem> needFillList;

    /// <summary>
    /// Highlight objects per row (key y) and per column (key x); each highlight sits in one row
    /// list and one column list.
    /// </summary>
    private Dictionary<int, List<GameObject>> selectedHDic;
    private Dictionary<int, List<GameObject>> selectedWDic;
    /// <summary>
    /// Row and column highlights currently shown for the selected cell, kept so the next selection
    /// can hide them.
    /// </summary>
    private List<GameObject> selectedHList;
    private List<GameObject> selectedWList;
    private void Awake()
    {
    }

    public override void Init()
    {
        base.Init();
        mItemsRoot = transform.Find("Grid");
        mSelectEffectRoot = transform.Find("SelectEffectRoot");

        //初始化数据记录字典
        selectedHDic = new Dictionary<int, List<GameObject>>();
        selectedWDic = new Dictionary<int, List<GameObject>>();
        for (int i = 0; i < h; i++)
        {
            selectedHDic.Add(i, new List<GameObject>());
        }
        for (int i = 0; i < w; i++)
        {
            selectedWDic.Add(i, new List<GameObject>());
        }

        //初始化选择框
        for (int i = 0; i < (w * h); i++)
        {
            // Child i is row i / w, column i % w, so children must be laid out row-major with w
            // per row; with w 6, child 8 is x 2, y 1.
            int y = i / w;
            int x = i % w;//横向是Sibling变换的变量

            GameObject highlight = mSelectEffectRoot.GetChild(i).gameObject;
            // This x_y name matches the name given to the cell at the same position, which
            // OnItemSelected compares to skip the selected cell's own highlight.
            highlight.gameObject.name = x.ToString() + "_" + y.ToString();

            //初始化横向数据
            List<GameObject> rowHighlights = selectedHDic[y];
            //初始化纵向数据
            List<GameObject> columnHighlights = selectedWDic[x];
            //将没有添加的object添加进去
            if (!rowHighlights.Contains(highlight))
                rowHighlights.Add(highlight);
            if (!columnHighlights.Contains(highlight))
                columnHighlights.Add(highlight);

            highlight.SetActive(false);
        }

        needFillList = new List<SudokuItem>();
        // Cells are paired with coordinates in the same row-major child order as the highlights,
        // so there must be at least w*h cells in matching order.
        SudokuItem[] cells = mItemsRoot.GetComponentsInChildren<SudokuItem>();
        mItems = new SudokuItem[h, w];
        for (int i = 0; i < (w * h); i++)
        {
            int y = i / w;
            int x = i % w;
            // Init runs first because it reads finalValue from the cell's text and sets its
            // colour.
            cells[i].Init();
            cells[i].x = x;
            cells[i].y = y;
            cells[i].gameObject.name = x.ToString() + "_" + y.ToString();

            cells[i].selected = false;
            cells[i].UpdateUI();
            // Only empty cells take clicks and count toward the win; stone cells keep their
            // starting text.
            if (cells[i].type == ItemType.Empty)
            {
                UIEventListener.Get(cells[i].gameObject).onClick += OnItemSelected;
                needFillList.Add(cells[i]);
            }
        }

        //数字按钮
        Transform buttonsRoot = transform.Find("ButtonGrid");
        for (int i = 0; i < buttonsRoot.childCount; i++)
        {
            Transform trans = buttonsRoot.GetChild(i);
            // Each child of ButtonGrid is a number button whose child Text supplies the value it
            // writes.
            UIEventListener.Get(trans.gameObject).onClick += OnNumBtnClick;
        }
    }

    public override void ResetGame()
    {
        base.ResetGame();
        isGameFinish = false;
        nowSelectItem = null;
        // The selected cell's row and column highlights go off with the selection.
        for (int i = 0; i < mSelectEffectRoot.childCount; i++)
        {
            mSelectEffectRoot.GetChild(i).gameObject.SetActive(false);
        }
        // Only player-fillable cells are cleared. selectedHList and selectedWList still point at
        // the old row and column, and the next selection hides them again before showing new ones.
        foreach (var item in needFillList)
        {
            item.selected = false;
            item.nowValue = string.Empty;
            item.UpdateUI();
        }
    }

    private void OnNumBtnClick(GameObject btn)
    {
        if (isGameFinish)
            return;
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickChallenge);

        // With no cell selected, a press only plays the sound.
        if (nowSelectItem == null)
        {
            return;
        }
        Text text = btn.transform.GetComponentInChildren<Text>();
        // The button's label is copied as text, so the win check compares strings; pressing again
        // on a filled cell overwrites it.
        nowSelectItem.nowValue = text.text;
        nowSelectItem.UpdateUI();

        CheckWin();
    }

    private void OnItemSelected(GameObject obj)
    {
        if (isGameFinish)
            return;
        MSingleton<AudioManager>.Ins.PlaySound(AudioName.clickChallenge);

        Debug.Log(obj.name);
        SudokuItem item = obj.GetComponent<SudokuItem>();
        // Clicking the selected cell again does nothing. Otherwise the previous cell and its row
        // and column highlights are turned off first.
        if (nowSelectItem != null)
        {
            if (item == nowSelectItem)
                return;
            nowSelectItem.selected = false;
            nowSelectItem.UpdateUI();

            if (selectedHList != null && selectedHList.Count > 0)
            {
                for (int i = 0; i < selectedHList.Count; i++)
                {
                    selectedHList[i].gameObject.SetActive(false);
                }
            }
            if (selectedWList != null && selectedWList.Count > 0)
            {
                for (int i = 0; i < selectedWList.Count; i++)
                {
                    selectedWList[i].gameObject.SetActive(false);
                }
            }
        }

        selectedHList = selectedHDic[item.y];
        selectedWList = selectedWDic[item.x];

        // The highlight named like the clicked cell marks its own position and stays off. Clicking
        // 2_1 lights the rest of row 1 and column 2 but not 2_1.
        for (int i = 0; i < selectedHList.Count; i++)
        {
            if (selectedHList[i].name != obj.name)
            {
                selectedHList[i].gameObject.SetActive(true);
            }
        }
        for (int i = 0; i < selectedWList.Count; i++)
        {
            if (selectedWList[i].name != obj.name)
            {
                selectedWList[i].gameObject.SetActive(true);
            }
        }

        nowSelectItem = item;
        nowSelectItem.selected = true;
        nowSelectItem.UpdateUI();
    }

    private void CheckWin()
    {
        //检测所有空格是否填满正确
        foreach (var item in needFillList)
        {
            // Any cell still empty or holding a wrong value ends the check with no effect.
            if (item.nowValue != item.finalValue)
                return;
        }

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

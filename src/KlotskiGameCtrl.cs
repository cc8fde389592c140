/*
 * Sets up and resets a sliding-block puzzle on a 6 by 6 grid inside gridPanel. Init builds the
 * fixed layout list and the empty grids. ResetGame then recomputes cell centres, clears occupancy
 * and creates or reuses one object per layout entry, and SetGrid marks each block's two cells in
 * gridFill and in the block's woodFiled list. Dragging through DragMove is switched on at the end
 * of a reset and off when FinishedGame slides the red block away before reporting the result
 * through the base class. Init must run before ResetGame, and ResetGame before FinishedGame,
 * because redTarget is only set when the red block is created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Events;
using MiriVio;
using FenroRel;
public class KlotskiGameCtrl : LittleGameCtrlBase
{
    /// <summary>
    /// Holds the local position of each cell centre, indexed [column, row] from zero.
    /// </summary>
    public Vector2[,] gridManager;//网格控制地图
    /// <summary>
    /// 1 marks an occupied cell and 0 a free one, with the same [column, row] indexing as
    /// gridManager.
    /// </summary>
    public int[,] gridFill;
    /// <summary>
    /// Centre of cell [0,0], the bottom-left corner of the grid.
    /// </summary>
    Vector2 onePos;
    float stepLength;
    public GameObject gridPanel;
    /// <summary>
    /// Width of the board in local units; 528 / 6 gives a step of 88.
    /// </summary>
    int bgLength = 528;
    RectTransform redTarget;//终点目标
    /// <summary>
    /// Each entry holds a kind ("1" red, "2" plain), an orientation ("0" horizontal, "1" vertical),
    /// a 1-based column, a 1-based row and a unique object name.
    /// </summary>
    List<string[]> setGrid = new List<string[]>();
    /// <summary>
    /// Block objects keyed by name, so repeated resets move the same objects instead of
    /// instantiating new ones.
    /// </summary>
    Dictionary<string, GameObject> mItemsDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake is returned.
    /// </summary>
    private static KlotskiGameCtrl _Instance;
    public static KlotskiGameCtrl Instance
    {
        get
        {
            return _Instance;
        }
    }


    public GameObject Y2;
    public GameObject X2;
    public GameObject RedY2;


    /// <summary>
    /// "WoodYRe" is tested before "WoodY" because a name such as "WoodYRed" contains both; a name
    /// matching none of the three gives null.
    /// </summary>
    public GameObject GetPrefabByName(string name)
    {
        if (name.Contains("WoodYRe"))
        {
            return RedY2;
        }
        if (name.Contains("WoodY"))
        {
            return Y2;
        }
        if (name.Contains("WoodX"))
        {
            return X2;
        }
        return null;
    }
    private void Awake()
    {
        _Instance = this;
    }

    /// <summary>
    /// Each call appends the whole layout to setGrid again, so a second call would make SetGrid
    /// place every block twice.
    /// </summary>
    public override void Init()
    {
        base.Init();
        string[][] layout = new string[][]
        {
            new string[] {"1","1","4","5","WoodYRed"},
            new string[] {"2","1","1","5","WoodY2"},
            new string[] {"2","1","2","2","WoodY3"},
            new string[] {"2","1","3","3","WoodY4"},
            new string[] {"2","1","5","1","WoodY5"},
            new string[] {"2","1","6","2","WoodY6"},

            new string[] {"2","0","1","1","WoodX1"},
            new string[] {"2","0","1","4","WoodX2"},
            new string[] {"2","0","2","5","WoodX3"},
            new string[] {"2","0","3","1","WoodX4"},
            new string[] {"2","0","3","2","WoodX5"},
            new string[] {"2","0","4","3","WoodX6"},
            new string[] {"2","0","5","4","WoodX7"},
            new string[] {"2","0","5","6","WoodX8"}
        };
        for (int i = 0; i < layout.Length; i++)
        {
            setGrid.Add(layout[i]);
        }
        // 528 / 6 is integer division giving 88, so the first centre sits 2.5 steps, -220, from
        // the middle on each axis and the six cells span exactly 528.
        stepLength = bgLength / 6;
        gridManager = new Vector2[6, 6];
        gridFill = new int[6, 6];
        onePos = new Vector2(-stepLength * 2.5f, -stepLength * 2.5f);
    }

    /// <summary>
    /// Positions and occupancy are cleared first, and each block's woodFiled is emptied before
    /// SetGrid refills it, otherwise cells from the previous round would stay in the list; on the
    /// first reset this loop is also what instantiates the blocks.
    /// </summary>
    public override void ResetGame()
    {
        base.ResetGame();
        ResetPointPos();
        for (int i = 0; i < setGrid.Count; i++)
        {
            string[] blockSpec = setGrid[i];
            GameObject go = GetItemObj(blockSpec);
            KlotskiItem mKlotskiItem = go.GetComponent<KlotskiItem>();
            mKlotskiItem.woodFiled.Clear();
        }
        SetGrid();
        DragMove.Instance.canDrag = true;
    }
    private void ResetPointPos()
    {
        // Cell [i,j] lands at (-220 + 88i, -220 + 88j), so [5,5] is (220,220), the value the log
        // prints.
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                gridManager[i, j] = new Vector2(onePos.x + i * stepLength, onePos.y + j * stepLength);
            }
        }
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                gridFill[i, j] = 0;
            }
        }
        Debug.Log("格子坐标：" + gridManager[5, 5]);
    }


    /// <summary>
    /// A cached object is returned by name; otherwise the first two fields pick the prefab: "2","0"
    /// gives X2, "2","1" gives Y2 and "1","1" gives RedY2, whose RectTransform is kept in
    /// redTarget. Any other pair leaves go null and the next line throws.
    /// </summary>
    GameObject GetItemObj(string[] blockSpec)
    {
        string name = blockSpec[4];
        if (mItemsDic.ContainsKey(blockSpec[4]))
        {
            return mItemsDic[blockSpec[4]];
        }
        else
        {
            GameObject go = null;
            if (blockSpec[0] == "2" && blockSpec[1] == "0")
            {
                go = Instantiate(X2);
            }
            else if (blockSpec[0] == "2" && blockSpec[1] == "1")
            {
                go = Instantiate(Y2);
            }
            else if (blockSpec[0] == "1" && blockSpec[1] == "1")
            {
                go = Instantiate(RedY2);
                redTarget = go.GetComponent<RectTransform>();
            }
            go.transform.parent = gridPanel.transform;
            go.transform.localScale = Vector2.one;
            go.name = name;
            go.SetActive(true);
            mItemsDic.Add(name, go);
            return go;
        }
    }
    /// <summary>
    /// Column and row are shifted to zero-based indices; a horizontal block needs column 5 or less
    /// and a vertical one row 5 or less for its second cell to stay inside the 6 by 6 arrays.
    /// </summary>
    void SetGrid()
    {
        for (int j = 0; j < setGrid.Count; j++)
        {
            string[] blockSpec = setGrid[j];
            int[] block = new int[4] { int.Parse(blockSpec[0]), int.Parse(blockSpec[1]), int.Parse(blockSpec[2]), int.Parse(blockSpec[3]) };
            GameObject boxClone = GetItemObj(blockSpec);//橙色长方形，先占位
            KlotskiItem mKlotskiItem = boxClone.GetComponent<KlotskiItem>();
            // Horizontal: fills [c-1, r-1] and [c, r-1] and sits half a step right of the first
            // cell; WoodX1 at column 1, row 1 fills [0,0] and [1,0] and is placed at (-176,-220).
            if (block[0] == 2 && block[1] == 0)
            {
                Vector2 cellPos = gridManager[block[2] - 1, block[3] - 1];
                gridFill[block[2] - 1, block[3] - 1] = 1;
                gridFill[block[2], block[3] - 1] = 1;
                mKlotskiItem.woodFiled.Add(new int[2] { block[2] - 1, block[3] - 1 });
                mKlotskiItem.woodFiled.Add(new int[2] { block[2], block[3] - 1 });
                boxClone.transform.localPosition = new Vector2(cellPos.x + stepLength / 2, cellPos.y);
            }
            // Vertical: fills [c-1, r-1] and [c-1, r] and sits half a step above the first cell.
            if (block[0] == 2 && block[1] == 1)
            {
                Vector2 cellPos = gridManager[block[2] - 1, block[3] - 1];
                gridFill[block[2] - 1, block[3] - 1] = 1;
                gridFill[block[2] - 1, block[3]] = 1;
                mKlotskiItem.woodFiled.Add(new int[2] { block[2] - 1, block[3] - 1 });
                mKlotskiItem.woodFiled.Add(new int[2] { block[2] - 1, block[3] });
                boxClone.transform.localPosition = new Vector2(cellPos.x, cellPos.y + stepLength / 2);
            }

            // The red entry "1","1","4","5" fills [3,4] and [3,5], is placed at (44,176) and is
            // flagged with isRedWood.
            if (block[0] == 1 && block[1] == 1)
            {
                Vector2 cellPos = gridManager[block[2] - 1, block[3] - 1];
                gridFill[block[2] - 1, block[3] - 1] = 1;
                gridFill[block[2] - 1, block[3]] = 1;
                mKlotskiItem.woodFiled.Add(new int[2] { block[2] - 1, block[3] - 1 });
                mKlotskiItem.woodFiled.Add(new int[2] { block[2] - 1, block[3] });
                boxClone.transform.localPosition = new Vector2(cellPos.x, cellPos.y + stepLength / 2);
                mKlotskiItem.isRedWood = true;
            }
            if (block[0] == 1 && block[1] == 0)
            {
                Vector2 cellPos = gridManager[block[2] - 1, block[3] - 1];
                gridFill[block[2] - 1, block[3] - 1] = 1;
                gridFill[block[2], block[3] - 1] = 1;
                mKlotskiItem.woodFiled.Add(new int[2] { block[2] - 1, block[3] - 1 });
                mKlotskiItem.woodFiled.Add(new int[2] { block[2], block[3] - 1 });
                boxClone.transform.localPosition = new Vector2(cellPos.x + stepLength / 2, cellPos.y);
                mKlotskiItem.isRedWood = true;
            }
            if (boxClone == null)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Dragging stops at once so nothing moves during the end animation; the log line runs right
    /// away, but base.FinishedGame, and with it the gameFinished callback, only runs when the
    /// 2-second slide of the red block completes.
    /// </summary>
    public override void FinishedGame(bool win)
    {
        DragMove.Instance.canDrag = false;
        EventDispatcher.Trigger(Events.GameEvent.InLittleGameStory, true);
        TimerBehaviour mTimerBehaviour = TimerBehaviour.AddTimer(gameObject);
        // Plays the sound once the timer of 1 elapses, while the red block is still sliding.
        mTimerBehaviour.StartTimer(1, null, () => { AudioManager.Ins.PlaySound(AudioName.TallenorDownVoice); }
            );
        redTarget.DOAnchorPosY(-600, 2f).onComplete = () =>
         {
             base.FinishedGame(win);
             EventDispatcher.Trigger(Events.GameEvent.InLittleGameStory, false);
         };
        if (win)
        {
            Debug.LogWarning("游戏完成！");
        }
        else
        {
            Debug.LogWarning("时间用尽！");
        }
    }
    private void OnDestroy()
    {
        gridManager = null;
        gridFill = null;
        onePos = Vector2.zero;
        setGrid = null;
    }
}

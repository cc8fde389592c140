using UnityEngine;

/// <summary>
/// Sliding of the Klotski blocks. A block dragged along its length moves by whole cells, as many
/// as the drag covers (rounded) and the free cells in that direction allow; gridFill and the
/// block's woodFiled follow. When the red block reaches the bottom row the game is won. Nothing
/// moves while canDrag is false (before a reset and after the end).
/// </summary>
public class DragMove : MonoBehaviour
{
    /// <summary>The DragMove of the loaded game (on the game prefab's root).</summary>
    public static DragMove Instance { get; private set; }

    public bool canDrag;

    private Vector2 dragSum;

    private void Awake()
    {
        Instance = this;
    }

    public void BeginDrag()
    {
        dragSum = Vector2.zero;
    }

    /// <summary>
    /// Adds a drag step given in screen pixels.
    /// </summary>
    public void Drag(KlotskiItem item, Vector2 screenDelta)
    {
        if (canDrag)
            dragSum += ScreenToLocal(item.transform.parent, screenDelta);
    }

    public void EndDrag(KlotskiItem item)
    {
        if (!canDrag)
            return;

        KlotskiGameCtrl ctrl = KlotskiGameCtrl.Instance;
        // Distance between neighbouring cell centres (88 on the 528-unit board).
        float step = ctrl.gridManager[1, 0].x - ctrl.gridManager[0, 0].x;
        bool horizontal = IsHorizontal(item);
        float along = horizontal ? dragSum.x : dragSum.y;
        int cells = Mathf.RoundToInt(along / step);
        if (cells == 0)
            return;

        int dir = cells > 0 ? 1 : -1;
        int moved = 0;
        for (int n = 0; n < Mathf.Abs(cells); n++)
        {
            if (!StepOne(ctrl.gridFill, item, horizontal, dir))
                break;
            moved++;
        }
        if (moved == 0)
            return;

        Vector3 pos = item.transform.localPosition;
        if (horizontal)
            pos.x += dir * moved * step;
        else
            pos.y += dir * moved * step;
        item.transform.localPosition = pos;

        if (item.isRedWood && MinIndex(item, 1) == 0)
        {
            canDrag = false;
            MSingleton<AudioManager>.Ins.PlaySound(AudioName.klotskiSuccess);
            ctrl.FinishedGame(true);
        }
    }

    /// <summary>
    /// Moves the block one cell if the cell ahead is on the board and free.
    /// </summary>
    private bool StepOne(int[,] grid, KlotskiItem item, bool horizontal, int dir)
    {
        int axis = horizontal ? 0 : 1;
        int other = 1 - axis;
        int lead = dir > 0 ? MaxIndex(item, axis) + 1 : MinIndex(item, axis) - 1;
        int tail = dir > 0 ? MinIndex(item, axis) : MaxIndex(item, axis);
        int line = item.woodFiled[0][other];
        if (lead < 0 || lead >= grid.GetLength(axis))
            return false;

        int leadCol = horizontal ? lead : line;
        int leadRow = horizontal ? line : lead;
        if (grid[leadCol, leadRow] != 0)
            return false;

        int tailCol = horizontal ? tail : line;
        int tailRow = horizontal ? line : tail;
        grid[tailCol, tailRow] = 0;
        grid[leadCol, leadRow] = 1;
        for (int i = 0; i < item.woodFiled.Count; i++)
            item.woodFiled[i][axis] += dir;
        return true;
    }

    /// <summary>
    /// A block whose cells differ in column lies horizontally; a one-cell block counts as vertical.
    /// </summary>
    private static bool IsHorizontal(KlotskiItem item)
    {
        return MaxIndex(item, 0) != MinIndex(item, 0);
    }

    private static int MinIndex(KlotskiItem item, int axis)
    {
        int min = int.MaxValue;
        foreach (int[] cell in item.woodFiled)
            min = Mathf.Min(min, cell[axis]);
        return min;
    }

    private static int MaxIndex(KlotskiItem item, int axis)
    {
        int max = int.MinValue;
        foreach (int[] cell in item.woodFiled)
            max = Mathf.Max(max, cell[axis]);
        return max;
    }

    /// <summary>
    /// A screen-pixel delta as a local delta under parent, through the UI camera.
    /// </summary>
    private static Vector2 ScreenToLocal(Transform parent, Vector2 screenDelta)
    {
        Camera cam = MSingleton<GameMainManager>.Ins.mUICamera;
        Vector3 worldOrigin = cam.ScreenToWorldPoint(new Vector3(0, 0, 0));
        Vector3 worldEnd = cam.ScreenToWorldPoint(new Vector3(screenDelta.x, screenDelta.y, 0));
        Vector3 scale = parent.lossyScale;
        return new Vector2((worldEnd.x - worldOrigin.x) / scale.x, (worldEnd.y - worldOrigin.y) / scale.y);
    }
}

// Stand-in for Unity's UI GridLayoutGroup (the engine does not run here).
namespace UnityEngine.UI
{
    /// <summary>
    /// While enabled, places its active children in sibling order into a grid of cellSize cells,
    /// constraintCount columns wide (row by row), centred on the group, at LateUpdate. Only the
    /// fixed column count that the prefabs use is simulated.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { FixedColumnCount }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;
        public Constraint constraint = Constraint.FixedColumnCount;
        public int constraintCount = 2;

        void LateUpdate()
        {
            var kids = new System.Collections.Generic.List<RectTransform>();
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf) kids.Add((RectTransform)transform.GetChild(i));
            int n = kids.Count;
            if (n == 0) return;
            int cols = System.Math.Min(constraintCount, n), rows = (n + cols - 1) / cols;
            float w = cols * cellSize.x + (cols - 1) * spacing.x, h = rows * cellSize.y + (rows - 1) * spacing.y;
            for (int i = 0; i < n; i++)
            {
                int c = i % cols, r = i / cols;
                kids[i].anchoredPosition = new Vector2(-w / 2 + cellSize.x / 2 + c * (cellSize.x + spacing.x),
                                                       h / 2 - cellSize.y / 2 - r * (cellSize.y + spacing.y));
                kids[i].sizeDelta = cellSize;
            }
        }
    }
}

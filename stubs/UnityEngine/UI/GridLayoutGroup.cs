// Stand-in for Unity's UI GridLayoutGroup (the engine does not run here).
namespace UnityEngine.UI
{
    /// <summary>
    /// While enabled, places its active children in sibling order into a grid of cellSize cells
    /// (row by row), centred on the group, at LateUpdate. Columns: constraintCount with
    /// FixedColumnCount, rows with FixedRowCount, else as many as fit the group's width.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;

        void LateUpdate() => SetLayout();

        /// <summary>Lays the children out now.</summary>
        public void SetLayout()
        {
            var kids = new System.Collections.Generic.List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf) kids.Add(transform.GetChild(i));
            if (kids.Count == 0) return;
            int n = kids.Count, cols;
            if (constraint == Constraint.FixedColumnCount) cols = constraintCount;
            else if (constraint == Constraint.FixedRowCount) cols = (n + constraintCount - 1) / Mathf.Max(1, constraintCount);
            else
            {
                float width = transform is RectTransform rt ? rt.sizeDelta.x : 0f;
                cols = (int)((width + spacing.x) / (cellSize.x + spacing.x));
            }
            cols = Mathf.Clamp(cols, 1, n);
            int rows = (n + cols - 1) / cols;
            float w = cols * cellSize.x + (cols - 1) * spacing.x, h = rows * cellSize.y + (rows - 1) * spacing.y;
            for (int i = 0; i < n; i++)
            {
                int c = i % cols, r = i / cols;
                var pos = new Vector2(-w / 2 + cellSize.x / 2 + c * (cellSize.x + spacing.x),
                                      h / 2 - cellSize.y / 2 - r * (cellSize.y + spacing.y));
                if (kids[i] is RectTransform k) { k.anchoredPosition = pos; k.sizeDelta = cellSize; }
                else kids[i].localPosition = new Vector3(pos.x, pos.y, kids[i].localPosition.z);
            }
        }
    }
}

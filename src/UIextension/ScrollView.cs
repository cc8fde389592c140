using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIextension
{
    /// <summary>
    /// A list view: one row per data item, made by cloning a template row under "Viewport/Content",
    /// in data order. After Init or UpdateData every row is handed, with its item, to the update
    /// function, which fills it in; rows left over from a longer list are hidden. The template is
    /// the nearest object named "ScrollItem" beside one of the view's parents; it is hidden itself.
    /// Rows are laid out downward from the template's place, one template height apart. A vertical
    /// drag scrolls the list: the scrollbar goes from 1 (top) to 0 (bottom) over the height the
    /// rows overflow the view.
    /// </summary>
    public class ScrollView : MonoBehaviour, IDragHandler
    {
        /// <summary>The Scrollbar under the view.</summary>
        public Scrollbar verticalScrollbar;

        private Transform content;
        private GameObject itemTemplate;
        private Action<ScrollItem, object> updateFunc;
        private IList datas;
        private readonly List<ScrollItem> rows = new List<ScrollItem>();

        public void SetUpdateFuncCS(Action<ScrollItem, object> func)
        {
            updateFunc = func;
        }

        public void Init(IList list)
        {
            content = transform.Find("Viewport/Content");
            verticalScrollbar = GetComponentInChildren<Scrollbar>(true);
            itemTemplate = FindTemplate();
            itemTemplate.SetActive(false);
            UpdateData(list);
        }

        /// <summary>
        /// Shows the list and calls the update function for each row.
        /// </summary>
        public void UpdateData(IList list)
        {
            datas = list;
            for (int i = 0; i < datas.Count; i++)
            {
                ScrollItem row = GetRow(i);
                row.gameObject.SetActive(true);
                updateFunc(row, datas[i]);
            }
            for (int i = datas.Count; i < rows.Count; i++)
                rows[i].gameObject.SetActive(false);
        }

        public void OnDrag(PointerEventData eventData)
        {
            RectTransform view = (RectTransform)transform;
            RectTransform row = (RectTransform)itemTemplate.transform;
            float over = datas.Count * row.sizeDelta.y - view.sizeDelta.y;
            if (over > 0)
                verticalScrollbar.value -= eventData.delta.y / over;
        }

        private GameObject FindTemplate()
        {
            for (Transform p = transform.parent; p != null; p = p.parent)
            {
                Transform t = p.Find("ScrollItem");
                if (t != null)
                    return t.gameObject;
            }
            return null;
        }

        private ScrollItem GetRow(int index)
        {
            while (rows.Count <= index)
            {
                GameObject go = Instantiate(itemTemplate, content);
                go.name = itemTemplate.name + rows.Count;
                RectTransform rt = (RectTransform)go.transform;
                rt.anchoredPosition -= new Vector2(0, rows.Count * rt.sizeDelta.y);
                rows.Add(go.GetComponent<ScrollItem>());
            }
            return rows[index];
        }
    }
}

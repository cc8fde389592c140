using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIextension
{
    /// <summary>
    /// A list view: one row per data item, made by cloning a template row under content, in data
    /// order. After Init or UpdateData every row is handed, with its item, to the update function,
    /// which fills it in; rows left over from a longer list are hidden.
    /// Template: the itemTemplate field, else a child of the view (inactive ones too) carrying a
    /// ScrollItem, else the nearest object named "ScrollItem" beside the view or beside one of its
    /// parents. The template itself is hidden. A row gets the template's ScrollItem (or subclass),
    /// or a plain ScrollItem when the template has none. Rows are laid out downward from the
    /// template's place, one template height apart. A vertical drag scrolls the list: the
    /// scrollbar goes from 1 (top) to 0 (bottom) over the height the rows overflow the view.
    /// </summary>
    public class ScrollView : MonoBehaviour, IDragHandler
    {
        public GameObject itemTemplate;
        /// <summary>Parent of the rows; defaults to a child "Viewport/Content" or "Content", else the view.</summary>
        public Transform content;
        /// <summary>Defaults to a Scrollbar under the view; one is made when there is none.</summary>
        public Scrollbar verticalScrollbar;

        private Action<ScrollItem, object> updateFunc;
        private IList datas;
        private readonly List<ScrollItem> rows = new List<ScrollItem>();

        private void Awake()
        {
            Setup();
        }

        public void SetUpdateFuncCS(Action<ScrollItem, object> func)
        {
            updateFunc = func;
        }

        public void Init(IList list)
        {
            Setup();
            UpdateData(list);
        }

        /// <summary>
        /// Shows the list (null shows nothing) and calls the update function for each row.
        /// </summary>
        public void UpdateData(IList list)
        {
            Setup();
            datas = list;
            int count = datas != null ? datas.Count : 0;
            for (int i = 0; i < count; i++)
            {
                ScrollItem row = GetRow(i);
                if (row == null)
                    break;
                row.gameObject.SetActive(true);
                if (updateFunc != null)
                    updateFunc(row, datas[i]);
            }
            for (int i = count; i < rows.Count; i++)
            {
                if (rows[i] != null)
                    rows[i].gameObject.SetActive(false);
            }
        }

        private void Setup()
        {
            if (content == null)
            {
                content = transform.Find("Viewport/Content");
                if (content == null)
                    content = transform.Find("Content");
                if (content == null)
                    content = transform;
            }
            if (verticalScrollbar == null)
            {
                verticalScrollbar = GetComponentInChildren<Scrollbar>(true);
                if (verticalScrollbar == null)
                {
                    GameObject bar = new GameObject("Scrollbar Vertical");
                    bar.transform.SetParent(transform, false);
                    verticalScrollbar = bar.AddComponent<Scrollbar>();
                }
            }
            if (itemTemplate == null)
                itemTemplate = FindTemplate();
            if (itemTemplate != null && itemTemplate.activeSelf)
                itemTemplate.SetActive(false);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Setup();
            RectTransform view = transform as RectTransform;
            RectTransform row = itemTemplate != null ? itemTemplate.transform as RectTransform : null;
            int count = datas != null ? datas.Count : 0;
            if (view == null || row == null)
                return;
            float over = count * row.sizeDelta.y - view.sizeDelta.y;
            if (over > 0)
                verticalScrollbar.value -= eventData.delta.y / over;
        }

        private GameObject FindTemplate()
        {
            ScrollItem own = GetComponentInChildren<ScrollItem>(true);
            if (own != null)
                return own.gameObject;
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
            // Rows destroyed from outside are dropped and made again.
            rows.RemoveAll(r => r == null);
            while (rows.Count <= index)
            {
                if (itemTemplate == null)
                {
                    Debug.LogError("ScrollView " + name + ": no row template");
                    return null;
                }
                GameObject go = Instantiate(itemTemplate, content);
                go.name = itemTemplate.name + rows.Count;
                RectTransform rt = go.transform as RectTransform;
                if (rt != null)
                    rt.anchoredPosition -= new Vector2(0, rows.Count * rt.sizeDelta.y);
                ScrollItem item = go.GetComponent<ScrollItem>();
                if (item == null)
                    item = go.AddComponent<ScrollItem>();
                rows.Add(item);
            }
            return rows[index];
        }
    }
}

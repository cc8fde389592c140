// Stand-in for Unity's Transform and RectTransform (the engine does not run here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // 2D transform: position, scale and a rotation about z (x/y angles are only stored).
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, le, ls = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => Norm(le); set => le = value; }

        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        internal Vector3 WorldEuler => parentT == null ? le : parentT.WorldEuler + le;
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        /// <summary>
        /// Unlike Unity's public TransformPoint, this one is private, and it turns points only by
        /// the summed z angles of the parents, so any x or y rotation up the chain has no effect on
        /// position.
        /// </summary>
        Vector3 TransformPoint(Vector3 p) => position + RotZ(Vector3.Scale(lossyScale, p), WorldEuler.z);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = RotZ(p - position, -WorldEuler.z);
            var s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 RotZ(Vector3 v, float deg)
        {
            if (deg % 360f == 0f) return v;
            double r = deg * Math.PI / 180.0, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
        static Vector3 Norm(Vector3 e) => new Vector3(Mathf.Repeat(e.x, 360f), Mathf.Repeat(e.y, 360f), Mathf.Repeat(e.z, 360f));

        // ---- hierarchy ----
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 wp = position, wl = lossyScale, we = WorldEuler;
            bool wasLive = go.Live;
            Detach();
            parentT = p;
            if (p != null) { p.children.Add(this); SetAsset(p.go.isAsset); }
            else if (!go.isAsset) Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp;
                var ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wl.x, ps.x), Div(wl.y, ps.y), Div(wl.z, ps.z));
                le = p == null ? we : we - p.WorldEuler;
            }
            bool nowLive = go.Live;
            if (wasLive && !nowLive) Engine.Deactivate(go);
            else if (!wasLive && nowLive) Engine.Activate(go);
        }
        internal void Detach()
        {
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = null;
        }
        internal void SetAsset(bool asset)
        {
            if (go.isAsset == asset) return;
            go.isAsset = asset;
            foreach (var c in children) c.SetAsset(asset);
        }
        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : Math.Max(0, Engine.roots.IndexOf(go));
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            if (parentT != null) Move(parentT.children, this, index);
            else if (Engine.roots.Contains(go)) Move(Engine.roots, go, index);
        }
        static void Move<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(Math.Clamp(index, 0, list.Count), item);
        }

        // "a/b/c": children by name, first match at each level; "" is this transform.
        public Transform Find(string path)
        {
            if (path == null) return null;
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// There are no anchors or pivot: anchoredPosition is just the x and y of localPosition,
        /// while in Unity it is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
    }
}

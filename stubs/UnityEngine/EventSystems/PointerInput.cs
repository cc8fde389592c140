// Stand-in for Unity's EventSystem pointer dispatch (the engine does not run here).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The pointer and keys of the Player and the tests. Each event goes, as Unity's ExecuteEvents
    /// does, to every enabled component implementing the handler interface on the object or, failing
    /// that, on its nearest parent having one. An object cannot be pointed at (the call does nothing
    /// and returns false) when it is not active in the hierarchy, its own Graphic is disabled or has
    /// raycastTarget off, or a disabled GraphicRaycaster sits on it or a parent. The calls return
    /// true when some handler got an event, or when something drawn over the object took it. During
    /// an event Input.mousePosition is the object's screen point (through the camera that draws it),
    /// and stays there afterwards.
    /// The pointer is a finger: Down holds it (Input.touchCount 1, mouse button 0) until Up. A
    /// handler's exception goes to Engine.Report, as in the core's life cycle, and the
    /// dispatch goes on. What is drawn over the object takes the pointer first, as Unity's raycast
    /// does: see DrawGroups.
    /// </summary>
    public static class PointerInput
    {
        static GameObject hovered, pressed;

        /// <summary>
        /// The groups of objects on the screen, drawn bottom to top (set by the host). The pointer
        /// on an object is a raycast at its screen point among the groups drawn above its own: the
        /// last drawn (hierarchy order) active Graphic there that takes raycasts and whose rect
        /// (RectTransform position and size) holds the point gets the events instead, and a line
        /// naming it is logged. Inside its own group, or for an object in no group, nothing covers.
        /// </summary>
        public static Func<IEnumerable<Transform>> DrawGroups;

        /// <summary>Down, up, click (on an object not hovered yet, enter first).</summary>
        public static bool Click(GameObject go)
        {
            if (!Reachable(go)) return false;
            var e = NewEvent(go);
            go = Raycast(go, "click", out bool covered);
            bool done = MoveTo(go, e);
            done |= Press(go, e);
            done |= Release(go, e);
            return Send<IPointerClickHandler>(go, h => h.OnPointerClick(e)) | done | covered;
        }

        /// <summary>Pointer down (entering the object first if needed); the finger stays down until Up.</summary>
        public static bool Down(GameObject go)
        {
            if (!Reachable(go)) return false;
            var e = NewEvent(go);
            go = Raycast(go, "down", out bool covered);
            bool done = MoveTo(go, e);
            return Press(go, e) | done | covered;
        }

        /// <summary>Lifts the finger over the object. The object pressed by Down always gets its up
        /// (if still active); any other object only if it can be pointed at. No click is sent.</summary>
        public static bool Up(GameObject go)
        {
            bool ok = go == pressed ? go.activeInHierarchy : Reachable(go);
            if (!ok) { Input.PointerUp(); pressed = null; return false; }
            var e = NewEvent(go);
            bool covered = false;
            if (go != pressed) go = Raycast(go, "up", out covered);
            return Release(go, e) | covered;
        }

        /// <summary>Down on the object, begin drag, one drag by delta (screen pixels), end drag, up.</summary>
        public static bool Drag(GameObject go, Vector2 delta)
        {
            if (!Reachable(go)) return false;
            var e = NewEvent(go);
            go = Raycast(go, "drag", out bool covered);
            Vector2 start = Input.mousePosition;
            bool done = covered | MoveTo(go, e);
            done |= Press(go, e);
            e.delta = delta;
            Input.mousePosition = start + delta;
            Input.PointerMoved(delta);
            done |= Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
            done |= Send<IDragHandler>(go, h => h.OnDrag(e));
            done |= Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
            done |= Release(go, e);
            return done;
        }

        /// <summary>Input.GetKeyDown(key) (and GetKey/GetKeyUp) is true during the next frame.</summary>
        public static void Key(KeyCode key) => Input.PressKey(key);

        /// <summary>True when the object can be pointed at (the rules above).</summary>
        static bool Reachable(GameObject go)
        {
            if (!go.activeInHierarchy) return false;
            var g = go.GetComponent<Graphic>();
            if (g != null && (!g.enabled || !g.raycastTarget)) return false;
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var r in t.GetComponents<GraphicRaycaster>())
                    if (!r.enabled) return false;
            return true;
        }

        /// <summary>Puts the pointer on the object's screen point (z 0, as Unity's mousePosition). A
        /// finger stays on the screen: an object off it is pointed at the nearest point of the
        /// screen's edge, where a pan just far enough would bring it.</summary>
        static PointerEventData NewEvent(GameObject go)
        {
            var cam = GameObject.Find("UICamera").GetComponent<Camera>();
            var p = CameraOf(go.transform).WorldToScreenPoint(go.transform.position);
            Input.mousePosition = new Vector2(Math.Clamp(p.x, 0, Screen.width), Math.Clamp(p.y, 0, Screen.height));
            return new PointerEventData { enterEventCamera = cam };
        }

        /// <summary>The camera that draws the object: the UI camera for the canvas under "UIRoot",
        /// the "Main Camera" for the rest.</summary>
        static Camera CameraOf(Transform t)
        {
            while (t.parent != null) t = t.parent;
            return GameObject.Find(t.name == "UIRoot" ? "UICamera" : "Main Camera").GetComponent<Camera>();
        }

        /// <summary>What gets the pointer aimed at the object (the rule at DrawGroups); the pointer is
        /// already on the object's screen point.</summary>
        static GameObject Raycast(GameObject go, string what, out bool covered)
        {
            covered = false;
            var groups = DrawGroups == null ? new List<Transform>() : new List<Transform>(DrawGroups());
            int own = groups.FindIndex(g => Within(go.transform, g));
            if (own < 0) return go;
            for (int i = groups.Count - 1; i > own; i--)
            {
                var cam = CameraOf(groups[i]);
                var graphics = groups[i].GetComponentsInChildren<Graphic>();
                for (int k = graphics.Length - 1; k >= 0; k--)
                    if (Reachable(graphics[k].gameObject) && Holds(graphics[k].transform, cam, Input.mousePosition))
                    {
                        covered = true;
                        Engine.Log(what + " went to " + PathOf(graphics[k].transform) + ", which covers " + go.name);
                        return graphics[k].gameObject;
                    }
            }
            return go;
        }

        static bool Within(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
                if (t == root) return true;
            return false;
        }

        /// <summary>True when the rect of the transform, on the screen of the camera that draws it, holds
        /// the point (rotation ignored).</summary>
        static bool Holds(Transform t, Camera cam, Vector2 p)
        {
            var s = Vector3.Scale(((RectTransform)t).sizeDelta, t.lossyScale);
            Vector2 a = cam.WorldToScreenPoint(t.position - s * 0.5f), b = cam.WorldToScreenPoint(t.position + s * 0.5f);
            return p.x >= Math.Min(a.x, b.x) && p.x <= Math.Max(a.x, b.x) && p.y >= Math.Min(a.y, b.y) && p.y <= Math.Max(a.y, b.y);
        }

        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static bool MoveTo(GameObject go, PointerEventData e)
        {
            if (go == hovered) return false;
            hovered = go;
            if (Input.GetMouseButton(0)) Input.PointerMoved(Vector2.zero);
            return Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(e));
        }

        static bool Press(GameObject go, PointerEventData e)
        {
            pressed = go;
            Input.PointerDown();
            return Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
        }

        static bool Release(GameObject go, PointerEventData e)
        {
            pressed = null;
            Input.PointerUp();
            return Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
        }

        /// <summary>ExecuteEvents: the nearest object (self, then parents) with an enabled handler gets it.</summary>
        static bool Send<T>(GameObject go, Action<T> call) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var found = new List<MonoBehaviour>();
                foreach (var c in t.GetComponents<MonoBehaviour>())
                    if (c is T && c.enabled) found.Add(c);
                if (found.Count == 0) continue;
                foreach (var c in found)
                {
                    if (!c.gameObject.activeInHierarchy) continue; // hidden by an earlier handler
                    try { call(c as T); }
                    catch (Exception ex) { Engine.Report(ex); } // as Unity logs a handler's exception and goes on
                }
                return true;
            }
            return false;
        }
    }
}

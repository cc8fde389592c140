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
    /// true when some handler got an event. During an event Input.mousePosition is the object's
    /// screen point (through the Camera of the GameObject "UICamera"), and stays there afterwards.
    /// The pointer is a finger: Down holds it (Input.touchCount 1, mouse button 0) until Up. A
    /// handler's exception goes to Engine.Errors/OnException, as in the core's life cycle, and the
    /// dispatch goes on.
    /// </summary>
    public static class PointerInput
    {
        static GameObject hovered, pressed;

        /// <summary>Down, up, click (on an object not hovered yet, enter first).</summary>
        public static bool Click(GameObject go)
        {
            if (!Reachable(go)) return false;
            var e = NewEvent(go);
            bool done = MoveTo(go, e);
            done |= Press(go, e);
            done |= Release(go, e);
            return Send<IPointerClickHandler>(go, h => h.OnPointerClick(e)) | done;
        }

        /// <summary>Pointer down (entering the object first if needed); the finger stays down until Up.</summary>
        public static bool Down(GameObject go)
        {
            if (!Reachable(go)) return false;
            var e = NewEvent(go);
            bool done = MoveTo(go, e);
            return Press(go, e) | done;
        }

        /// <summary>Lifts the finger over the object. The object pressed by Down always gets its up
        /// (if still active); any other object only if it can be pointed at. No click is sent.</summary>
        public static bool Up(GameObject go)
        {
            bool ok = go == pressed ? go.activeInHierarchy : Reachable(go);
            if (!ok) { Input.PointerUp(); pressed = null; return false; }
            return Release(go, NewEvent(go));
        }

        /// <summary>Down on the object, begin drag, one drag by delta (screen pixels), end drag, up.</summary>
        public static bool Drag(GameObject go, Vector2 delta)
        {
            if (!Reachable(go)) return false;
            var e = NewEvent(go);
            Vector2 start = Input.mousePosition;
            bool done = MoveTo(go, e);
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

        /// <summary>Puts the pointer on the object's screen point (z 0, as Unity's mousePosition).</summary>
        static PointerEventData NewEvent(GameObject go)
        {
            var cam = GameObject.Find("UICamera").GetComponent<Camera>();
            Input.mousePosition = (Vector2)cam.WorldToScreenPoint(go.transform.position);
            return new PointerEventData { enterEventCamera = cam };
        }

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

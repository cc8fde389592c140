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
    /// screen point (through the Camera of the GameObject "UICamera"; without one, world = screen),
    /// and stays there afterwards. The pointer is a finger: Down holds it (Input.touchCount 1,
    /// mouse button 0) until Up. A handler's exception goes to Engine.Errors/OnException, as in the
    /// core's life cycle, and the dispatch goes on.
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
            e.eligibleForClick = true;
            done |= Send<IPointerClickHandler>(go, e, h => h.OnPointerClick(e));
            return done;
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
            bool ok = go != null && (go == pressed ? go.activeInHierarchy : Reachable(go));
            if (!ok) { Input.PointerUp(); pressed = null; return false; }
            return Release(go, NewEvent(go));
        }

        /// <summary>Moves the pointer onto the object: exit to the object left, enter to this one.
        /// Nothing happens when it is already the hovered object.</summary>
        public static bool Enter(GameObject go)
        {
            if (!Reachable(go) || go == hovered) return false;
            return MoveTo(go, NewEvent(go));
        }

        /// <summary>Down on the object, begin drag, one drag by delta (screen pixels), end drag, up.</summary>
        public static bool Drag(GameObject go, Vector2 delta)
        {
            if (!Reachable(go)) return false;
            var e = NewEvent(go);
            bool done = MoveTo(go, e);
            done |= Press(go, e);
            e.position = e.pressPosition + delta;
            e.delta = delta;
            e.dragging = true;
            e.pointerDrag = go;
            Input.mousePosition = e.position;
            Input.PointerMoved(delta);
            done |= Send<IBeginDragHandler>(go, e, h => h.OnBeginDrag(e));
            done |= Send<IDragHandler>(go, e, h => h.OnDrag(e));
            done |= Send<IEndDragHandler>(go, e, h => h.OnEndDrag(e));
            e.dragging = false;
            done |= Release(go, e);
            return done;
        }

        /// <summary>Input.GetKeyDown(key) (and GetKey/GetKeyUp) is true during the next frame.</summary>
        public static void Key(KeyCode key) => Input.PressKey(key);

        /// <summary>True when the object can be pointed at (the rules above).</summary>
        public static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var g = go.GetComponent<Graphic>();
            if (g != null && (!g.enabled || !g.raycastTarget)) return false;
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var r in t.GetComponents<GraphicRaycaster>())
                    if (!r.enabled) return false;
            return true;
        }

        /// <summary>The object's position in screen pixels, as the pointer events see it.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            var cam = UICamera();
            Vector3 p = go.transform.position;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(p) : new Vector2(p.x, p.y);
        }

        /// <summary>Forgets the hovered and pressed objects and the held finger.</summary>
        public static void Reset() { hovered = pressed = null; Input.ResetInput(); }

        static Camera UICamera()
        {
            var go = GameObject.Find("UICamera");
            return go != null ? go.GetComponent<Camera>() : null;
        }

        static PointerEventData NewEvent(GameObject go)
        {
            var cam = UICamera();
            var p = ScreenPoint(go);
            Input.mousePosition = p;
            return new PointerEventData
            {
                position = p, pressPosition = p, enterEventCamera = cam, pressEventCamera = cam,
                pointerEnter = go, rawPointerPress = go, clickTime = Time.time,
            };
        }

        static bool MoveTo(GameObject go, PointerEventData e)
        {
            if (go == hovered) return false;
            var old = hovered;
            hovered = go;
            if (old != null && old.activeInHierarchy) Send<IPointerExitHandler>(old, e, h => h.OnPointerExit(e));
            if (Input.GetMouseButton(0)) Input.PointerMoved(Vector2.zero);
            return Send<IPointerEnterHandler>(go, e, h => h.OnPointerEnter(e));
        }

        static bool Press(GameObject go, PointerEventData e)
        {
            pressed = go;
            Input.PointerDown();
            e.eligibleForClick = true;
            e.pointerPress = go;
            return Send<IPointerDownHandler>(go, e, h => h.OnPointerDown(e));
        }

        static bool Release(GameObject go, PointerEventData e)
        {
            pressed = null;
            Input.PointerUp();
            return Send<IPointerUpHandler>(go, e, h => h.OnPointerUp(e));
        }

        /// <summary>ExecuteEvents: the nearest object (self, then parents) with an enabled handler gets it.</summary>
        static bool Send<T>(GameObject go, PointerEventData e, Action<T> call) where T : class, IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var found = new List<T>();
                foreach (var c in t.GetComponents<Component>())
                    if (c is T h && (!(c is Behaviour b) || b.enabled)) found.Add(h);
                if (found.Count == 0) continue;
                foreach (var h in found)
                {
                    var c = h as Component;
                    if (c == null || !c.gameObject.activeInHierarchy) continue; // destroyed or hidden by an earlier handler
                    try { call(h); }
                    catch (Exception ex) { Engine.Report(ex); } // as Unity logs a handler's exception and goes on
                }
                return true;
            }
            return false;
        }
    }
}

// Stand-in for Unity's Input, Touch and TouchPhase (the engine does not run here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
    }

    /// <summary>
    /// Input fed by <see cref="EventSystems.PointerInput"/> (the Player's pointer and key commands).
    /// A key or a press/release given between frames is seen by the whole next frame and cleared by
    /// <see cref="EndFrame"/> at its end. The pointer is a finger on a touch screen: while it is
    /// held (and in the frame it is released) touchCount is 1; mouse button 0 mirrors it.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool pointerHeld, pointerDown, pointerUp, pointerMoved;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static bool GetMouseButton(int button) => button == 0 && (pointerHeld || pointerDown);
        public static bool GetMouseButtonUp(int button) => button == 0 && pointerUp;

        public static int touchCount => pointerHeld || pointerDown || pointerUp ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            var phase = pointerUp && !pointerHeld ? TouchPhase.Ended
                : pointerDown ? TouchPhase.Began
                : pointerMoved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { phase = phase };
        }

        internal static void PressKey(KeyCode key) => keysDown.Add(key);
        internal static void PointerDown() { pointerHeld = true; pointerDown = true; }
        internal static void PointerUp() { pointerHeld = false; pointerUp = true; }
        /// <summary>The delta is not kept: the game reads drags from PointerEventData.delta.</summary>
        internal static void PointerMoved(Vector2 delta) => pointerMoved = true;

        /// <summary>Called by the core at the end of every frame: this frame's keys and pointer edges end.</summary>
        internal static void EndFrame()
        {
            keysDown.Clear();
            pointerDown = pointerUp = pointerMoved = false;
        }
    }
}

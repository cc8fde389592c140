// Stand-in for Unity's BaseEventData and PointerEventData (the engine does not run here).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    /// <summary>One pointer gesture, filled by <see cref="PointerInput"/>. Positions are screen pixels.</summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public int pointerId = -1;
        public InputButton button = InputButton.Left;
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public int clickCount;
        public float clickTime;
        public bool dragging;
        public bool eligibleForClick;
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public GameObject rawPointerPress;
        public GameObject pointerDrag;
        public Camera enterEventCamera;
        public Camera pressEventCamera;
    }
}

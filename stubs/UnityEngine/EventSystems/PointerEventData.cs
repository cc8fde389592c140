// Stand-in for Unity's PointerEventData (the engine does not run here).
namespace UnityEngine.EventSystems
{
    /// <summary>One pointer gesture, filled by <see cref="PointerInput"/>. delta is in screen pixels.</summary>
    public class PointerEventData
    {
        public Vector2 delta;
        public Camera enterEventCamera;
    }
}

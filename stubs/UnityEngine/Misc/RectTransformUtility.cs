// Stand-in for Unity's RectTransformUtility (the engine does not run here).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>The world point under a screen point, on the rectangle's plane (its world z).</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 w = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            worldPoint = new Vector3(w.x, w.y, rect.position.z);
            return true;
        }
    }
}

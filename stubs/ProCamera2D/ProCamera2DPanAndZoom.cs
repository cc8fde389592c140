// Stand-in for ProCamera2D's ProCamera2DPanAndZoom (the real package is not available here).
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>Drag panning: the Player calls Pan for drags on empty scene space. Zoom is not simulated.</summary>
    public class ProCamera2DPanAndZoom : MonoBehaviour
    {
        /// <summary>
        /// Moves the camera opposite to a drag of `screenDelta` pixels (world units = pixels * 2 * orthographicSize / Screen.height),
        /// so the scene follows the finger. Does nothing (false) while disabled or inactive.
        /// </summary>
        public bool Pan(Vector2 screenDelta)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            var cam = GetComponent<Camera>();
            if (cam == null) cam = Camera.main;
            float units = cam == null ? 1 : 2 * cam.orthographicSize / Screen.height;
            var p = transform.position;
            transform.position = new Vector3(p.x - screenDelta.x * units, p.y - screenDelta.y * units, p.z);
            return true;
        }
    }
}

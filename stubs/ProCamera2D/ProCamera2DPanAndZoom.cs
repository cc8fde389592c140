// Stand-in for ProCamera2D's ProCamera2DPanAndZoom (the real package is not available here).
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>Drag panning of the camera it sits on. Zoom is not simulated.</summary>
    public class ProCamera2DPanAndZoom : MonoBehaviour
    {
        /// <summary>
        /// Moves the camera opposite to a drag of `screenDelta` pixels (world units = pixels * 2 * orthographicSize / Screen.height),
        /// so the scene follows the finger. Does nothing (false) while disabled or inactive.
        /// </summary>
        public bool Pan(Vector2 screenDelta)
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            float units = 2 * GetComponent<Camera>().orthographicSize / Screen.height;
            var p = transform.position;
            transform.position = new Vector3(p.x - screenDelta.x * units, p.y - screenDelta.y * units, p.z);
            return true;
        }
    }
}

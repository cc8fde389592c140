// Stand-in for ProCamera2D's ProCamera2D and CameraTarget (the real package is not available here).
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
    }

    /// <summary>
    /// While enabled, LateUpdate moves the camera's x,y (z kept) toward the average position of its targets,
    /// closing the gap exponentially with a time constant of Smoothness seconds.
    /// </summary>
    public class ProCamera2D : MonoBehaviour
    {
        const float Smoothness = 0.15f;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        void LateUpdate()
        {
            float x = 0, y = 0; int n = 0;
            foreach (var t in CameraTargets)
                if (t.TargetTransform != null) { var p = t.TargetTransform.position; x += p.x; y += p.y; n++; }
            if (n == 0) return;
            x /= n; y /= n;
            var pos = transform.position;
            float k = 1 - System.MathF.Exp(-Time.deltaTime / Smoothness);
            float nx = pos.x + (x - pos.x) * k, ny = pos.y + (y - pos.y) * k;
            if (System.MathF.Abs(x - nx) < 0.01f && System.MathF.Abs(y - ny) < 0.01f) { nx = x; ny = y; }
            transform.position = new Vector3(nx, ny, pos.z);
        }
    }
}

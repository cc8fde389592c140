// Stand-in for DOTween's ShortcutExtensions (Transform and Camera shortcuts; the real package is not available here).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Tweener.To(t, duration, () => t.position, v => t.position = v, endValue);

        /// <summary>The game passes snapping only as false, so it is not simulated.</summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Tweener.To(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Tweener.To(t, duration, () => t.localPosition.y, y => { var v = t.localPosition; v.y = y; t.localPosition = v; }, endValue);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Tweener.To(t, duration, () => t.localScale, v => t.localScale = v, endValue);

        /// <summary>Rotates localEulerAngles the shortest way per axis.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 s = default, d = default;
            return Tweener.Make(t, duration, () =>
            {
                s = t.localEulerAngles;
                d = new Vector3(Delta(s.x, endValue.x), Delta(s.y, endValue.y), Delta(s.z, endValue.z));
            }, p => t.localEulerAngles = new Vector3(s.x + d.x * p, s.y + d.y * p, s.z + d.z * p));
        }

        static float Delta(float a, float b) => ((b - a) % 360f + 540f) % 360f - 180f;

        /// <summary>Moves the local position along the waypoints (from the current position) at constant speed; CatmullRom runs as straight segments.</summary>
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            Vector3[] pts = null; float[] acc = null;
            return Tweener.Make(t, duration, () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = t.localPosition;
                Array.Copy(path, 0, pts, 1, path.Length);
                acc = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++)
                    acc[i] = acc[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            }, p =>
            {
                float total = acc[acc.Length - 1], d = p * total;
                if (total <= 0 || p >= 1) { t.localPosition = pts[pts.Length - 1]; return; }
                int i = 1;
                while (i < pts.Length - 1 && acc[i] < d) i++;
                float seg = acc[i] - acc[i - 1];
                t.localPosition = pts[i - 1] + (pts[i] - pts[i - 1]) * (seg <= 0 ? 1 : (d - acc[i - 1]) / seg);
            });
        }

        /// <summary>Shakes the camera's local x/y around its start (deterministic, fading out); ends at the start.</summary>
        public static Tweener DOShakePosition(this Camera camera, float duration, float strength, int vibrato, float randomness)
        {
            var t = camera.transform;
            Vector3 s = default;
            return Tweener.Make(camera, duration, () => s = t.localPosition, p =>
            {
                float a = (1 - p) * strength, w = p * vibrato * duration * MathF.PI * 2;
                t.localPosition = p >= 1 ? s : new Vector3(s.x + a * MathF.Sin(w), s.y + a * MathF.Cos(w * 0.7f), s.z);
            });
        }

        /// <summary>Shakes the local scale around its start (fading out when asked); ends at the start.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 s = default;
            return Tweener.Make(t, duration, () => s = t.localScale, p =>
            {
                float a = (fadeOut ? 1 - p : 1) * strength * MathF.Sin(p * vibrato * duration * MathF.PI * 2);
                t.localScale = p >= 1 ? s : new Vector3(s.x + a, s.y + a, s.z);
            });
        }
    }
}

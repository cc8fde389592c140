// Stand-in for DOTween's ShortcutExtensions (Transform and Camera shortcuts; the real package is not available here).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static float L(float a, float b, float p) => a + (b - a) * p;
        internal static Vector3 L(Vector3 a, Vector3 b, float p) => new Vector3(L(a.x, b.x, p), L(a.y, b.y, p), L(a.z, b.z, p));
        internal static Vector3 Snap(Vector3 v, bool snap) => snap ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 s = default;
            return Tweener.Make(t, duration, () => s = t.position, p => t.position = Snap(L(s, endValue, p), snapping));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 s = default;
            return Tweener.Make(t, duration, () => s = t.localPosition, p => t.localPosition = Snap(L(s, endValue, p), snapping));
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            float s = 0;
            return Tweener.Make(t, duration, () => s = t.localPosition.y, p =>
            {
                var v = t.localPosition;
                v.y = snapping ? MathF.Round(L(s, endValue, p)) : L(s, endValue, p);
                t.localPosition = v;
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 s = default;
            return Tweener.Make(t, duration, () => s = t.localScale, p => t.localScale = L(s, endValue, p));
        }

        /// <summary>Rotates localEulerAngles; Fast takes the shortest way per axis, the *Add modes add endValue.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 s = default, d = default;
            return Tweener.Make(t, duration, () =>
            {
                s = t.localEulerAngles;
                d = mode == RotateMode.Fast ? new Vector3(Delta(s.x, endValue.x), Delta(s.y, endValue.y), Delta(s.z, endValue.z))
                  : mode == RotateMode.FastBeyond360 ? new Vector3(endValue.x - s.x, endValue.y - s.y, endValue.z - s.z) : endValue;
            }, p => t.localEulerAngles = new Vector3(s.x + d.x * p, s.y + d.y * p, s.z + d.z * p));
        }

        static float Delta(float a, float b) { float d = ((b - a) % 360f + 540f) % 360f - 180f; return d; }

        /// <summary>Moves the local position along the waypoints (from the current position) at constant speed; CatmullRom runs as straight segments.</summary>
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] pts = null; float[] acc = null;
            return Tweener.Make(t, duration, () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = t.localPosition;
                Array.Copy(path, 0, pts, 1, path.Length);
                acc = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++)
                {
                    float dx = pts[i].x - pts[i - 1].x, dy = pts[i].y - pts[i - 1].y, dz = pts[i].z - pts[i - 1].z;
                    acc[i] = acc[i - 1] + MathF.Sqrt(dx * dx + dy * dy + dz * dz);
                }
            }, p =>
            {
                float total = acc[acc.Length - 1], d = p * total;
                if (total <= 0 || p >= 1) { t.localPosition = pts[pts.Length - 1]; return; }
                int i = 1;
                while (i < pts.Length - 1 && acc[i] < d) i++;
                float seg = acc[i] - acc[i - 1];
                t.localPosition = L(pts[i - 1], pts[i], seg <= 0 ? 1 : (d - acc[i - 1]) / seg);
            });
        }

        /// <summary>Shakes the camera's local x/y around its start (deterministic, fading out when asked); ends at the start.</summary>
        public static Tweener DOShakePosition(this Camera camera, float duration, float strength = 3, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            var t = camera.transform;
            Vector3 s = default;
            return Tweener.Make(camera, duration, () => s = t.localPosition, p =>
            {
                float a = Fade(p, fadeOut) * strength, w = p * vibrato * duration * MathF.PI * 2;
                t.localPosition = p >= 1 ? s : new Vector3(s.x + a * MathF.Sin(w), s.y + a * MathF.Cos(w * 0.7f), s.z);
            });
        }

        /// <summary>Shakes the local scale around its start; ends at the start.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            Vector3 s = default;
            return Tweener.Make(t, duration, () => s = t.localScale, p =>
            {
                float a = Fade(p, fadeOut) * strength * MathF.Sin(p * vibrato * duration * MathF.PI * 2);
                t.localScale = p >= 1 ? s : new Vector3(s.x + a, s.y + a, s.z);
            });
        }

        static float Fade(float p, bool fadeOut) => fadeOut ? 1 - p : 1;
    }
}

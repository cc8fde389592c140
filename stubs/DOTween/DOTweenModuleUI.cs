// Stand-in for DOTween's UI module shortcuts (DOTweenModuleUI; the real package is not available here).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        static float L(float a, float b, float p) => a + (b - a) * p;

        static Tweener Fade(Graphic g, float endValue, float duration)
        {
            float s = 0;
            return Tweener.Make(g, duration, () => s = g.color.a, p => { var c = g.color; c.a = L(s, endValue, p); g.color = c; });
        }

        public static Tweener DOFade(this Image target, float endValue, float duration) => Fade(target, endValue, duration);
        public static Tweener DOFade(this Text target, float endValue, float duration) => Fade(target, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float s = 0;
            return Tweener.Make(target, duration, () => s = target.fillAmount, p => target.fillAmount = L(s, endValue, p));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 s = default;
            return Tweener.Make(target, duration, () => s = target.anchoredPosition, p =>
            {
                float x = L(s.x, endValue.x, p), y = L(s.y, endValue.y, p);
                target.anchoredPosition = snapping ? new Vector2(MathF.Round(x), MathF.Round(y)) : new Vector2(x, y);
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float s = 0;
            return Tweener.Make(target, duration, () => s = target.anchoredPosition.y, p =>
            {
                var v = target.anchoredPosition;
                v.y = snapping ? MathF.Round(L(s, endValue, p)) : L(s, endValue, p);
                target.anchoredPosition = v;
            });
        }

        /// <summary>Sets Slider.value each frame (which fires onValueChanged when it changes).</summary>
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            float s = 0;
            return Tweener.Make(target, duration, () => s = target.value, p =>
            {
                float v = L(s, endValue, p);
                target.value = snapping ? MathF.Round(v) : v;
            });
        }

        /// <summary>Typewriter: the first round(p * length) characters of endValue, then the rest of the old text; at the end endValue.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            string s = "";
            endValue ??= "";
            return Tweener.Make(target, duration, () => s = target.text ?? "", p =>
            {
                int n = Math.Clamp((int)MathF.Round(endValue.Length * p), 0, endValue.Length);
                target.text = p >= 1 ? endValue : endValue.Substring(0, n) + (s.Length > n ? s.Substring(n) : "");
            });
        }
    }
}

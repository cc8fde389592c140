// Stand-in for DOTween's UI module shortcuts (DOTweenModuleUI; the real package is not available here).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        static Tweener Fade(Graphic g, float endValue, float duration) =>
            Tweener.To(g, duration, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue);

        public static Tweener DOFade(this Image target, float endValue, float duration) => Fade(target, endValue, duration);
        public static Tweener DOFade(this Text target, float endValue, float duration) => Fade(target, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Tweener.To(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Tweener.To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Tweener.To(target, duration, () => target.anchoredPosition.y, y => { var v = target.anchoredPosition; v.y = y; target.anchoredPosition = v; }, endValue);

        /// <summary>Sets Slider.value each frame (which fires onValueChanged when it changes).</summary>
        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            Tweener.To(target, duration, () => target.value, v => target.value = v, endValue);

        /// <summary>Typewriter: the first round(p * length) characters of endValue, then the rest of the old text; at the end endValue.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            string s = "";
            return Tweener.Make(target, duration, () => s = target.text, p =>
            {
                int n = (int)MathF.Round(endValue.Length * p);
                target.text = p >= 1 ? endValue : endValue.Substring(0, n) + (s.Length > n ? s.Substring(n) : "");
            });
        }
    }
}

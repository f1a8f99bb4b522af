// Stand-in for DOTween (DG.Tweening.DOTweenModuleUI): the DO shortcuts of the UI components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener<float>(target, () => target.color.a,
                x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration, ShortcutExtensions.Lerp));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(new Tweener<Color>(target, () => target.color, x => target.color = x, endValue, duration, ShortcutExtensions.Lerp));
        }

        // types the text in: the new text's first characters replace the old text's, one by one
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return DOTween.Add(new Tweener<string>(target, () => target.text ?? string.Empty, x => target.text = x, endValue ?? string.Empty, duration,
                (a, b, t) =>
                {
                    // Characters are counted plainly here, tags included, unlike DOTween's DOText,
                    // which by default treats rich text tags whole while typing.
                    int count = (int)Math.Round(b.Length * t);
                    return b.Substring(0, count) + (a.Length > count ? a.Substring(count) : string.Empty);
                }));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener<float>(target, () => target.value, x => target.value = x, endValue, duration,
                (a, b, t) => snapping ? (float)Math.Round(ShortcutExtensions.Lerp(a, b, t)) : ShortcutExtensions.Lerp(a, b, t)));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener<Vector2>(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration,
                (a, b, t) => ShortcutExtensions.Lerp(a, b, t, snapping)));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener<Vector2>(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration,
                (a, b, t) => ShortcutExtensions.Lerp(a, b, t, snapping)));
        }

        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener<Vector2>(target, () => new Vector2(target.preferredWidth, target.preferredHeight),
                x => { target.preferredWidth = x.x; target.preferredHeight = x.y; }, endValue, duration,
                (a, b, t) => ShortcutExtensions.Lerp(a, b, t, snapping)));
        }
    }
}

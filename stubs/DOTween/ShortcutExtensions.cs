// Stand-in for DOTween (DG.Tweening.ShortcutExtensions): the DO shortcuts of Transform, Material and Component.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t, bool snapping)
        {
            Vector2 v = new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
            return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
        }

        private static Vector3 Snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        // the signed shortest turn from a to b, in degrees
        private static float DeltaAngle(float a, float b)
        {
            float d = (b - a) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        #region Transform

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener<Vector3>(target, () => target.position, x => target.position = x, endValue, duration,
                (a, b, t) => snapping ? Snap(Lerp(a, b, t)) : Lerp(a, b, t)));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener<Vector3>(target, () => target.localPosition, x => target.localPosition = x, endValue, duration,
                (a, b, t) => snapping ? Snap(Lerp(a, b, t)) : Lerp(a, b, t)));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener<float>(target, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration,
                (a, b, t) => snapping ? (float)Math.Round(Lerp(a, b, t)) : Lerp(a, b, t)));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener<float>(target, () => target.localPosition.y,
                y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration,
                (a, b, t) => snapping ? (float)Math.Round(Lerp(a, b, t)) : Lerp(a, b, t)));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener<Vector3>(target, () => target.localScale, x => target.localScale = x, endValue, duration, Lerp));
        }

        // euler angles, each by its shortest way round
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener<Vector3>(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration,
                (a, b, t) => new Vector3(a.x + DeltaAngle(a.x, b.x) * t, a.y + DeltaAngle(a.y, b.y) * t, a.z + DeltaAngle(a.z, b.z) * t)));
        }

        // shakes the scale towards punch and back, vibrato times, fading out, and ends on the start scale;
        // elasticity (0..1): how far it swings to the other side
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            float swing = Math.Max(0f, Math.Min(1f, elasticity));
            return DOTween.Add(new Tweener<Vector3>(target, () => target.localScale, x => target.localScale = x, punch, duration,
                (a, p, t) =>
                {
                    float wave = (float)Math.Sin(Math.PI * vibrato * t);
                    if (wave < 0f)
                    {
                        wave *= swing;
                    }
                    return a + p * (wave * (1f - t));
                }).SetEase(Ease.Linear));
        }

        #endregion

        #region Material

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener<float>(target, () => target.color.a,
                x => { Color c = target.color; c.a = x; target.color = c; }, endValue, duration, Lerp));
        }

        #endregion

        #region Component

        // kills the tweens of this target; complete: first jump them to their end. Returns how many
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // restarts the tweens of this target from their start values; returns how many
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            int count = 0;
            foreach (Tween t in DOTween.Find(target))
            {
                t.DoRestart(includeDelay);
                count++;
            }
            return count;
        }

        #endregion
    }
}

// Stand-in for DOTween (DG.Tweening.TweenExtensions): controls of a running tween.
using System.Collections;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // complete: first jump to the end (OnComplete runs)
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete();
            }
            DOTween.Remove(t);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.active)
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static void Complete(this Tween t)
        {
            t.DoComplete();
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.isPlaying;
        }

        // for a coroutine: waits until the tween completes or is killed
        public static IEnumerator WaitForCompletion(this Tween t)
        {
            while (t.active && !t.isComplete)
            {
                yield return null;
            }
        }
    }
}

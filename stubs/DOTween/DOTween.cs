// Stand-in for DOTween (DG.Tweening.DOTween): keeps the live tweens and steps them each frame from a hidden
// DOTweenComponent on a "[DOTween]" GameObject that is kept across scene loads, as DOTween does.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> sTweens = new List<Tween>();
        private static DOTweenComponent sComponent;
        private static int sLastUpdateFrame = -1;

        /// <summary>
        /// This stub takes no settings and returns nothing. DOTween's Init takes optional
        /// recycling, safe-mode and log settings and returns an IDOTweenInit.
        /// </summary>
        public static void Init()
        {
            // a new scene (a new engine host) no longer runs the old component: look again
            if (sComponent == null || sLastUpdateFrame < Time.frameCount - 1 || sLastUpdateFrame > Time.frameCount)
            {
                sComponent = UnityEngine.Object.FindObjectOfType<DOTweenComponent>();
            }
            if (sComponent == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sComponent = go.AddComponent<DOTweenComponent>();
            }
        }

        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return Add(new Tweener<long>(null, getter, setter, endValue, duration, (a, b, t) => a + (long)Math.Round((b - a) * (double)t)));
        }

        // completes the tweens of the target; returns how many
        public static int Complete(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in Find(targetOrId))
            {
                t.DoComplete();
                count++;
            }
            return count;
        }

        // kills the tweens of the target; complete: first jump them to their end. Returns how many
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in Find(targetOrId))
            {
                t.Kill(complete);
                count++;
            }
            return count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            Init();
            sTweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tween.active = false;
            tween.isPlaying = false;
            sTweens.Remove(tween);
        }

        internal static List<Tween> Find(object target)
        {
            return sTweens.FindAll(t => t.active && Equals(t.target, target));
        }

        // one frame: each playing tween moves on by deltaTime
        internal static void Update(float deltaTime)
        {
            sLastUpdateFrame = Time.frameCount;
            foreach (Tween t in sTweens.ToArray())
            {
                if (!t.active || !t.isPlaying)
                {
                    continue;
                }
                // the target was destroyed: the tween goes with it, as in DOTween's safe mode
                UnityEngine.Object unityTarget = t.target as UnityEngine.Object;
                if (t.target is UnityEngine.Object && unityTarget == null)
                {
                    Remove(t);
                    continue;
                }
                // what a tween or its callbacks throw is logged and ends that tween only, as in DOTween's safe mode
                try
                {
                    t.Update(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Remove(t);
                }
            }
        }
    }
}

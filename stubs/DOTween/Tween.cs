// Stand-in for DOTween (DG.Tweening.Tween): a running animation, stepped by DOTween's frame loop on the
// engine's virtual time: waits its delay, takes its start value, then moves it to the end value over its duration.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal Ease easeType = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;

        internal bool active = true;      // false once killed
        internal bool isPlaying = true;
        internal bool isComplete;
        internal float elapsedDelay;
        internal float elapsed;
        private bool mStarted;

        // takes the start value (when the delay is over)
        internal abstract void Startup();

        // sets the value at the given eased position 0..1
        internal abstract void Apply(float position);

        internal void Update(float deltaTime)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
            }
            if (!mStarted)
            {
                mStarted = true;
                Startup();
            }
            elapsed += deltaTime;
            if (elapsed >= duration)
            {
                DoComplete();
                return;
            }
            Apply(EaseCurve.Evaluate(easeType, elapsed / duration));
            if (onUpdate != null)
            {
                onUpdate();
            }
        }

        internal void DoComplete()
        {
            if (!active || isComplete)
            {
                return;
            }
            if (!mStarted)
            {
                mStarted = true;
                Startup();
            }
            elapsedDelay = delay;
            elapsed = duration;
            isComplete = true;
            isPlaying = false;
            Apply(1f);
            if (onUpdate != null)
            {
                onUpdate();
            }
            if (onComplete != null)
            {
                onComplete();
            }
            if (autoKill)
            {
                DOTween.Remove(this);
            }
        }

        internal void DoRestart(bool includeDelay)
        {
            if (!active)
            {
                return;
            }
            if (mStarted)
            {
                Apply(0f);
            }
            elapsed = 0f;
            if (includeDelay)
            {
                elapsedDelay = 0f;
            }
            isComplete = false;
            isPlaying = true;
        }
    }
}

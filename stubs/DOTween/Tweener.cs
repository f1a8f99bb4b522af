// Stand-in for DOTween (DG.Tweening.Tweener): a tween of one value from its start (read when the tween starts)
// to an end value; the DO shortcuts make these.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }

    internal class Tweener<T> : Tweener
    {
        private readonly DOGetter<T> mGetter;
        private readonly DOSetter<T> mSetter;
        private readonly T mEndValue;
        private readonly Func<T, T, float, T> mLerp;
        private T mStartValue;

        public Tweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.duration = duration;
            mGetter = getter;
            mSetter = setter;
            mEndValue = endValue;
            mLerp = lerp;
        }

        internal override void Startup()
        {
            mStartValue = mGetter();
        }

        internal override void Apply(float position)
        {
            mSetter(mLerp(mStartValue, mEndValue, position));
        }
    }
}

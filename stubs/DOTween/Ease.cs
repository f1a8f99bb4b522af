// Stand-in for DOTween (DG.Tweening.Ease): the easing curves; DOTween's default is OutQuad.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
    }

    internal static class EaseCurve
    {
        // t: 0..1 of the duration -> 0..1 of the change
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                default:
                    return -t * (t - 2f);
            }
        }
    }
}

// Stand-in for DOTween (DG.Tweening.TweenCallback, DOGetter, DOSetter): the delegates tweens take.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    namespace Core
    {
        public delegate T DOGetter<out T>();

        public delegate void DOSetter<in T>(T pNewValue);
    }
}

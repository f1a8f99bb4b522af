/*
 * Builds a legacy Animation clip in code during Awake and plays it on demand to shake the child
 * camera. The clip moves only the camera's local Y position along a keyframe curve up to one
 * second long, at 30 frames per second, playing once. Play therefore needs Awake to have run and a
 * Camera somewhere under this object.
 */
using UnityEngine;

namespace Galletor.Hunter.Combat.Effects
{
    public class CameraShake : MonoBehaviour
    {
        private Animation mAnimation;
        private AnimationClip mCriticalClip;

        public void Play()
        {
            mAnimation.Play(mCriticalClip.name);
        }

        protected void Awake()
        {
            var camera = transform.GetComponentInChildren<Camera>();
            mAnimation = camera.gameObject.AddComponent<Animation>();
            mAnimation.playAutomatically = false;

            var criticalCurve = new AnimationCurve(getCritical());

            mCriticalClip = new AnimationClip();
            mCriticalClip.frameRate = 30;
            mCriticalClip.wrapMode = WrapMode.Once;
            mCriticalClip.legacy = true;
            // The empty path targets the Transform of the object holding the Animation, which here
            // is the camera itself.
            mCriticalClip.SetCurve(string.Empty, typeof(Transform), "localPosition.y", criticalCurve);
            mCriticalClip.name = "Critical";
            Debug.Log("mCriticalClip.name1" + mCriticalClip.name);
            mAnimation.AddClip(mCriticalClip, "Critical");
            // At speed 5, the one-second curve plays in about 0.2 seconds.
            mAnimation[mCriticalClip.name].speed = 5;
        }

        /// <summary>
        /// 以编辑器RealTime模式，编辑的摄像机曲线数据
        /// 今后加其他动画，都可以这么干，把RealTime模式下编辑好的值，转换为代码赋值
        /// </summary>
        /// <returns></returns>
        private static Keyframe[] getCritical()
        {
            var keys = new Keyframe[10];
            keys[0] = new Keyframe(0f, 0);
            keys[1] = new Keyframe(0.057f, 0.248f);
            keys[2] = new Keyframe(0.14f, -0.331f);
            keys[3] = new Keyframe(0.315f, 0.165f);
            keys[4] = new Keyframe(0.846f, -0.124f);
            keys[5] = new Keyframe(1f, 0.041f);
            return keys;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Keyframe, AnimationCurve): a curve of keys, evaluated as Unity does
// (cubic Hermite between keys with their tangents; clamped outside).
namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        /// <summary>
        /// Unlike Unity, whose getter returns a copy, this gives the stored array itself, so
        /// editing an element changes the curve at once.
        /// </summary>
        public Keyframe[] keys { get; set; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (var i = 1; i < keys.Length; i++)
            {
                var a = keys[i - 1];
                var b = keys[i];
                if (time <= b.time)
                {
                    var dt = b.time - a.time;
                    if (dt <= 0f)
                    {
                        return b.value;
                    }
                    var t = (time - a.time) / dt;
                    var t2 = t * t;
                    var t3 = t2 * t;
                    return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                        + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.AnimationClip): no motion is played; a clip knows its length, the end
// of its curves (0 for a clip whose art is missing).
using System;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float frameRate { get; set; } = 60f;

        public WrapMode wrapMode { get; set; }

        public bool legacy { get; set; }

        public float length { get; private set; }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            foreach (var key in curve.keys)
            {
                length = Mathf.Max(length, key.time);
            }
        }
    }
}

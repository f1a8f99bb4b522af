// Stand-in for the Unity engine (UnityEngine.Time): virtual time; each frame advances it by a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return PlayerLoop.time; }
        }

        public static float deltaTime
        {
            get { return PlayerLoop.deltaTime; }
        }

        public static float unscaledTime
        {
            get { return PlayerLoop.unscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return PlayerLoop.frameCount == 0 ? 0f : PlayerLoop.FrameStep; }
        }

        /// <summary>Virtual as well: the unscaled seconds the frames have lasted.</summary>
        public static float realtimeSinceStartup
        {
            get { return PlayerLoop.unscaledTime; }
        }

        public static int frameCount
        {
            get { return PlayerLoop.frameCount; }
        }

        public static float timeScale
        {
            get { return PlayerLoop.timeScale; }
            set { PlayerLoop.timeScale = value; }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.ParticleSystem): no particles are drawn; the system keeps its settings
// (Unity's defaults for one whose asset is missing) and plays from when it is made, as with play on awake:
// a looping one for ever, another for its duration in virtual time.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float mStartTime = Time.time;

        public float duration { get; private set; } = 5f;

        public bool loop { get; set; } = true;

        public float startSize { get; set; } = 1f;

        public bool IsAlive()
        {
            return loop || Time.time - mStartTime < duration;
        }
    }
}

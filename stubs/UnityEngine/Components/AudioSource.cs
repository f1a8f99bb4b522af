// Stand-in for the Unity engine (UnityEngine.AudioSource): no sound is heard; the source keeps what the game sets and
// plays from Play until Stop or, unless it loops, until its clip's length has passed in virtual time.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool mPlaying;
        private float mStartTime;
        private float mOneShotEnd;

        public AudioClip clip { get; set; }

        public bool mute { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                if (Time.time < mOneShotEnd)
                {
                    return true;
                }
                return mPlaying && clip != null && (loop || Time.time - mStartTime < clip.length);
            }
        }

        public void Play()
        {
            mPlaying = true;
            mStartTime = Time.time;
        }

        /// <summary>Plays clip once beside the source's own clip; Stop ends it too.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                mOneShotEnd = Mathf.Max(mOneShotEnd, Time.time + clip.length);
            }
        }

        public void Stop()
        {
            mPlaying = false;
            mOneShotEnd = 0f;
        }
    }
}

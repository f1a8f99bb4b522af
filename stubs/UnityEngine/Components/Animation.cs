// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState): no motion is played; the component keeps
// its clips and which one plays. A clip plays from Play until Stop or, unless it loops, until its length has passed
// in virtual time (at the state's speed). A clip name the component does not hold (its model's art is missing)
// stands for a clip of no length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
            speed = 1f;
        }

        public AnimationClip clip { get; private set; }

        public string name { get; private set; }

        public float speed { get; set; }

        public float length
        {
            get { return clip.length; }
        }

        public bool enabled { get; set; }

        internal float startTime;

        internal bool IsPlaying()
        {
            if (!enabled)
            {
                return false;
            }
            if (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong)
            {
                return true;
            }
            return (Time.time - startTime) * Mathf.Abs(speed) < length;
        }
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        public bool playAutomatically { get; set; } = true;

        /// <summary>The state of the named clip; null when the component holds no such clip.</summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                return mStates.TryGetValue(name, out state) ? state : null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (var state in mStates.Values)
                {
                    if (state.IsPlaying())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            mStates[newName] = new AnimationState(clip, newName);
        }

        /// <summary>Plays the named clip from its start and stops the others.</summary>
        public bool Play(string animation)
        {
            PlayQueued(animation, QueueMode.PlayNow);
            return true;
        }

        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            var state = this[animation];
            if (state == null)
            {
                var placeholder = new AnimationClip();
                placeholder.name = animation;
                AddClip(placeholder, animation);
                state = this[animation];
            }
            var start = Time.time;
            foreach (var other in mStates.Values)
            {
                if (other == state)
                {
                    continue;
                }
                if (queue == QueueMode.CompleteOthers && other.IsPlaying())
                {
                    start = Mathf.Max(start, other.startTime + other.length / Mathf.Max(Mathf.Abs(other.speed), 0.0001f));
                }
                else
                {
                    other.enabled = false;
                }
            }
            state.enabled = true;
            state.startTime = start;
            return state;
        }

        public void Stop()
        {
            foreach (var state in mStates.Values)
            {
                state.enabled = false;
            }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Microphone): one stand-in device that records silence; recording
// runs in virtual time, and the device gives its first sample at once.
namespace UnityEngine
{
    public static class Microphone
    {
        private static AudioClip sClip;
        private static bool sLoop;
        private static float sStartTime;

        /// <summary>
        /// Always the one fixed name, whatever the machine has, unlike Unity, which lists the
        /// connected microphones.
        /// </summary>
        public static string[] devices
        {
            get { return new[] { "Stand-in Microphone" }; }
        }

        /// <summary>Starts recording into a new clip of lengthSec seconds of silence.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            sClip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            sLoop = loop;
            sStartTime = Time.time;
            return sClip;
        }

        public static void End(string deviceName)
        {
            sClip = null;
        }

        /// <summary>Recording: until End, or unless looping until the clip is full.</summary>
        public static bool IsRecording(string deviceName)
        {
            return sClip != null && (sLoop || Time.time - sStartTime < sClip.length);
        }

        /// <summary>The sample the recording has reached in its clip.</summary>
        public static int GetPosition(string deviceName)
        {
            if (sClip == null)
            {
                return 0;
            }
            var recorded = 1 + (long)((Time.time - sStartTime) * sClip.frequency);
            return (int)(sLoop ? recorded % sClip.samples : System.Math.Min(recorded, sClip.samples));
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.AudioClip): no sound is played; a clip holds its samples
// (a loaded clip whose asset is missing holds none).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float[] mData = new float[0];

        internal AudioClip()
        {
        }

        public int samples { get; private set; }

        public int channels { get; private set; } = 1;

        public int frequency { get; private set; } = 44100;

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.mData = new float[lengthSamples * channels];
            return clip;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, stream);
        }

        /// <summary>Copies the samples from offsetSamples on into data (as far as both go).</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            var start = offsetSamples * channels;
            var n = System.Math.Min(data.Length, mData.Length - start);
            if (n <= 0)
            {
                return false;
            }
            System.Array.Copy(mData, start, data, 0, n);
            return true;
        }

        /// <summary>Writes data into the samples from offsetSamples on (as far as both go).</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            var start = offsetSamples * channels;
            var n = System.Math.Min(data.Length, mData.Length - start);
            if (n <= 0)
            {
                return false;
            }
            System.Array.Copy(data, 0, mData, start, n);
            return true;
        }
    }
}

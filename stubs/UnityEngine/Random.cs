// Stand-in for the Unity engine (UnityEngine.Random): Range over a shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>An int in [min, max): max is excluded (Unity's int overload).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }

        /// <summary>A float in [min, max]: both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }

        public static float value
        {
            get { return (float)s_Random.NextDouble(); }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Screen): the screen of a phone held in landscape.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }
}

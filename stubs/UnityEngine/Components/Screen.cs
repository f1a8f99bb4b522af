// Stand-in for the Unity engine (UnityEngine.Screen): the screen of a phone held upright, at the game's design size (640x960).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 640; }
        }

        public static int height
        {
            get { return 960; }
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.GUILayout): the immediate-mode debug screens; nothing is drawn and
// nothing is pressed.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        public static bool Button(string text)
        {
            return false;
        }
    }
}

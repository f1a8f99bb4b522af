// Stand-in for the Unity engine (UnityEngine.Input): the host touches through EventSystem.Click; a touch is over
// by the next frame, which sees its release (mouse button 0, "Fire1" up) as Unity's touch-as-mouse does. No button
// is held and the pointer rests at the bottom left.
namespace UnityEngine
{
    public static class Input
    {
        /// <summary>The frame in which the last touch is released.</summary>
        internal static int s_ReleaseFrame = -1;

        /// <summary>A touch by the host: released in the next frame.</summary>
        internal static void Touch()
        {
            s_ReleaseFrame = PlayerLoop.frameCount + 1;
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && PlayerLoop.frameCount == s_ReleaseFrame;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonName == "Fire1" && PlayerLoop.frameCount == s_ReleaseFrame;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Input): the host touches through EventSystem.Click, never through the
// raw input, so no button is down and the pointer rests at the bottom left.
namespace UnityEngine
{
    public static class Input
    {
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
            return false;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}

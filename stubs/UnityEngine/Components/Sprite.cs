// Stand-in for the Unity engine (UnityEngine.Sprite): a sprite asset; its art is not shipped, so a loaded sprite has
// no known size (an empty rect).
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite()
        {
        }

        public Rect rect { get; internal set; }
    }
}

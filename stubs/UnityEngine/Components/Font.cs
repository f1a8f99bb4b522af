// Stand-in for the Unity engine (UnityEngine.Font): a font asset; nothing is drawn, so it holds only its name.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}

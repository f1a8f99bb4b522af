// Stand-in for the Unity engine (UnityEngine.Renderer, SkinnedMeshRenderer): nothing is drawn; a renderer keeps its
// materials, whose values the game sets.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] mMaterials = { new Material("Default-Material") };

        /// <summary>
        /// The renderer's materials, its own copies (made on first read, as Unity does): changing them changes only
        /// this renderer, not a prefab or a clone sharing them.
        /// </summary>
        public Material[] materials
        {
            get
            {
                for (var i = 0; i < mMaterials.Length; i++)
                {
                    if (mMaterials[i] != null && mMaterials[i].mOwner != this)
                    {
                        mMaterials[i] = new Material(mMaterials[i]) { mOwner = this, name = mMaterials[i].name + " (Instance)" };
                    }
                }
                return (Material[])mMaterials.Clone();
            }
            set { mMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}

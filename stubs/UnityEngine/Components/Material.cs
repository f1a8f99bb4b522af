// Stand-in for the Unity engine (UnityEngine.Material): nothing is drawn; keeps the colour and shader values the
// game sets. A colour never set reads white (the tint of the game's shaders), a float never set reads 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();

        /// <summary>The renderer whose own copy this is (see Renderer.materials).</summary>
        internal Renderer mOwner;

        internal Material()
        {
        }

        internal Material(string name)
        {
            this.name = name;
        }

        /// <summary>A copy of source, with its values.</summary>
        public Material(Material source)
        {
            name = source.name;
            mFloats = new Dictionary<string, float>(source.mFloats);
            mColors = new Dictionary<string, Color>(source.mColors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(string propertyName, float value)
        {
            mFloats[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            float v;
            return mFloats.TryGetValue(propertyName, out v) ? v : 0f;
        }

        public void SetColor(string propertyName, Color value)
        {
            mColors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color v;
            return mColors.TryGetValue(propertyName, out v) ? v : Color.white;
        }
    }
}

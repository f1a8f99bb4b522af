// Stand-in for the Unity engine (UnityEngine.UI.Graphic, MaskableGraphic): nothing is drawn; keeps the colour and
// material the game sets.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material sDefaultMaterial;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>The material used when none is set.</summary>
        public virtual Material defaultMaterial
        {
            get
            {
                if (sDefaultMaterial == null)
                {
                    sDefaultMaterial = new Material("Default UI Material");
                }
                return sDefaultMaterial;
            }
        }

        /// <summary>The material set by the game, or the default one when it set null.</summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        public virtual Material materialForRendering
        {
            get { return material; }
        }

        /// <summary>Sizes the rect to the graphic's own content; a graphic with no content size keeps its size.</summary>
        public virtual void SetNativeSize()
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}

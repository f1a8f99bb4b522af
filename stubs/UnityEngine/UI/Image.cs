// Stand-in for the Unity engine (UnityEngine.UI.Image): keeps the sprite and fill the game sets.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Shown instead of sprite while set; reading it gives sprite when none is set.</summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>Sizes the rect to the shown sprite's size; a sprite of unknown size (missing art) changes nothing.</summary>
        public override void SetNativeSize()
        {
            var s = overrideSprite;
            var rt = rectTransform;
            if (s != null && rt != null && s.rect.width > 0 && s.rect.height > 0)
            {
                rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
            }
        }
    }
}

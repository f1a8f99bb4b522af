// Stand-in for the Unity engine (UnityEngine.UI.Text): keeps the text the game sets; its preferred size is worked
// out plainly from the characters (full-width ones one em wide, others half) and the rect's width.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private static readonly Regex sRichTag = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        /// <summary>The width of the longest line, unwrapped.</summary>
        public virtual float preferredWidth
        {
            get
            {
                float max = 0;
                foreach (var line in Lines())
                {
                    max = Mathf.Max(max, Width(line));
                }
                return max;
            }
        }

        /// <summary>The height of the lines once wrapped to the rect's width.</summary>
        public virtual float preferredHeight
        {
            get
            {
                var rt = rectTransform;
                var width = rt == null ? 0f : rt.rect.width;
                var count = 0;
                foreach (var line in Lines())
                {
                    var w = Width(line);
                    count += width > 0 && w > width ? Mathf.CeilToInt(w / width) : 1;
                }
                return count * m_FontSize * m_LineSpacing;
            }
        }

        private string[] Lines()
        {
            return sRichTag.Replace(m_Text, string.Empty).Split('\n');
        }

        private float Width(string line)
        {
            float w = 0;
            foreach (var c in line)
            {
                w += c < 0x2E80 ? 0.5f : 1f;
            }
            return w * m_FontSize;
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.RectTransform): a UI transform with anchors, pivot and size; anchoredPosition is the local x/y.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// Here this is just the local x and y. In Unity it is the pivot's offset from the anchors'
        /// reference point, so it differs from localPosition whenever the anchors are away from the
        /// parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        /// <summary>The size: sizeDelta plus the anchors' share of the parent's rect.</summary>
        public Rect rect
        {
            get
            {
                RectTransform p = m_Parent as RectTransform;
                Vector2 parentSize = p == null ? Vector2.zero : p.rect.size;
                float w = m_SizeDelta.x + parentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
                float h = m_SizeDelta.y + parentSize.y * (m_AnchorMax.y - m_AnchorMin.y);
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        /// <summary>The lower-left corner's offset from the lower-left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                anchoredPosition += new Vector2(offset.x * (1f - m_Pivot.x), offset.y * (1f - m_Pivot.y));
            }
        }

        /// <summary>The upper-right corner's offset from the upper-right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(m_SizeDelta.x * (1f - m_Pivot.x), m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += new Vector2(offset.x * m_Pivot.x, offset.y * m_Pivot.y);
            }
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>Makes rect's size along the axis the given size, keeping the anchors.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            RectTransform p = m_Parent as RectTransform;
            Vector2 parentSize = p == null ? Vector2.zero : p.rect.size;
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size - parentSize.x * (m_AnchorMax.x - m_AnchorMin.x);
            }
            else
            {
                m_SizeDelta.y = size - parentSize.y * (m_AnchorMax.y - m_AnchorMin.y);
            }
        }

        /// <summary>The rect's four corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // A null or short array throws here; Unity instead logs an error and returns.
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        internal void CopyRect(RectTransform other)
        {
            m_AnchorMin = other.m_AnchorMin;
            m_AnchorMax = other.m_AnchorMax;
            m_Pivot = other.m_Pivot;
            m_SizeDelta = other.m_SizeDelta;
        }
    }
}

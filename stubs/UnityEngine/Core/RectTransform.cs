// Part of the stand-in for the Unity engine (UnityEngine.RectTransform): plain rect math on anchors, pivot and size.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_anchoredPosition = Vector2.zero;
        Vector2 m_sizeDelta = new Vector2(100f, 100f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_anchoredPosition.x, m_anchoredPosition.y, m_localPosition.z); }
            set { m_anchoredPosition = new Vector2(value.x, value.y); m_localPosition.z = value.z; }
        }

        // The parent's rect in the parent's local space (zero when the parent is not a RectTransform).
        Rect ParentRect()
        {
            RectTransform p = m_parent as RectTransform;
            return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect();
                float w = pr.width * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x;
                float h = pr.height * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y;
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }

        // The point between the anchors, at the pivot's fraction, in the parent's local space.
        Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            float fx = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
            float fy = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
            return new Vector2(pr.x + pr.width * fx, pr.y + pr.height * fy);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 a = AnchorReference();
            return new Vector3(a.x + m_anchoredPosition.x, a.y + m_anchoredPosition.y, m_localPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 a = AnchorReference();
            m_anchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
            m_localPosition = value;
        }

        public Vector2 offsetMin
        {
            get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_sizeDelta -= offset;
                m_anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_sizeDelta += offset;
                m_anchoredPosition += Vector2.Scale(offset, m_pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect();
            if (axis == Axis.Horizontal) m_sizeDelta.x = size - pr.width * (m_anchorMax.x - m_anchorMin.x);
            else m_sizeDelta.y = size - pr.height * (m_anchorMax.y - m_anchorMin.y);
        }

        internal override void CopyLocalFrom(Transform other)
        {
            RectTransform o = other as RectTransform;
            if (o != null)
            {
                m_anchorMin = o.m_anchorMin;
                m_anchorMax = o.m_anchorMax;
                m_anchoredPosition = o.m_anchoredPosition;
                m_sizeDelta = o.m_sizeDelta;
                m_pivot = o.m_pivot;
                m_localPosition = o.m_localPosition;
                m_localRotation = o.m_localRotation;
                m_localScale = o.m_localScale;
            }
            else
            {
                // From a plain Transform: its position becomes the anchored position (parent rect
                // taken as it is now).
                m_localRotation = other.m_localRotation;
                m_localScale = other.m_localScale;
                SetLocalPosition(other.GetLocalPosition());
            }
        }
    }
}

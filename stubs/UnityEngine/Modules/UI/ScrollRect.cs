// Part of the stand-in for the Unity engine: UnityEngine.UI.ScrollRect (drags move the content; vertical position kept in step).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A drag moves the content by the pointer delta on the enabled axes. The vertical normalized
    /// position (1 = top) follows the content's vertical offset over the scrollable range
    /// (content height minus this viewport's height), and setting it moves the content back.
    /// </summary>
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [SerializeField] protected RectTransform m_Content;
        [SerializeField] protected bool m_Horizontal = true;
        [SerializeField] protected bool m_Vertical = true;
        [SerializeField] protected Scrollbar m_VerticalScrollbar;
        [SerializeField] protected float m_VerticalNormalizedPosition = 1f;

        protected ScrollRect()
        {
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { m_VerticalScrollbar = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set
            {
                float n = Mathf.Clamp01(value);
                float range = VerticalRange();
                if (m_Content != null && range > 0f)
                {
                    Vector2 p = m_Content.anchoredPosition;
                    p.y += (m_VerticalNormalizedPosition - n) * range;
                    m_Content.anchoredPosition = p;
                }
                SetNormalized(n);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null || !IsActiveInternal())
            {
                return;
            }
            Vector2 d = eventData.delta;
            Vector2 p = m_Content.anchoredPosition;
            if (m_Horizontal)
            {
                p.x += d.x;
            }
            if (m_Vertical)
            {
                p.y += d.y;
                float range = VerticalRange();
                if (range > 0f)
                {
                    SetNormalized(Mathf.Clamp01(m_VerticalNormalizedPosition - d.y / range));
                }
            }
            m_Content.anchoredPosition = p;
        }

        private void SetNormalized(float n)
        {
            m_VerticalNormalizedPosition = n;
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.value = n;
            }
        }

        private float VerticalRange()
        {
            var view = transform as RectTransform;
            if (m_Content == null || view == null)
            {
                return 0f;
            }
            return m_Content.rect.height - view.rect.height;
        }
    }
}

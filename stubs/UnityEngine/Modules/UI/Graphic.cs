// Part of the stand-in for the Unity engine: UnityEngine.UI base behaviours and graphics (UIBehaviour, Graphic, Image, Text).
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour()
        {
        }

        internal bool IsActiveInternal()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Holds the colour and material; nothing is drawn.</summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] protected Material m_Material;

        protected Graphic()
        {
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] protected Sprite m_Sprite;
        [SerializeField] protected bool m_PreserveAspect;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        /// <summary>
        /// Sizes the RectTransform to the sprite's pixel size (its pixels per unit are the canvas's 100), as
        /// Unity does, collapsing the anchors to anchorMin. No sprite: no change.
        /// </summary>
        public void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            RectTransform rt = rectTransform;
            if (rt == null)
            {
                return;
            }
            Rect r = m_Sprite.rect;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(r.width, r.height);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        protected Text()
        {
        }

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}

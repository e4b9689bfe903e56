// Part of the stand-in for the Unity engine: UnityEngine.UI layout and scaling components (state only, no layout pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] protected Vector2 m_Spacing = new Vector2(0f, 0f);

        protected GridLayoutGroup()
        {
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        protected CanvasScaler()
        {
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }
    }
}

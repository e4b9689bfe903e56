// Part of the stand-in for the Unity engine: Canvas, CanvasGroup and RectTransformUtility (UI space = screen space).
using System;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private Camera m_Camera;

        private Canvas()
        {
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set { m_Camera = value; }
        }

        /// <summary>Nothing is laid out or drawn, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Component
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        private CanvasGroup()
        {
        }

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    public sealed class RectTransformUtility
    {
        private RectTransformUtility()
        {
        }

        /// <summary>
        /// The box around the rects of the active RectTransforms at and below `trans`, in trans's local space
        /// (zero bounds when there are none).
        /// </summary>
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans)
        {
            RectTransform[] rects = trans.GetComponentsInChildren<RectTransform>(false);
            if (rects.Length == 0)
            {
                return new Bounds(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
            }
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (RectTransform rt in rects)
            {
                Rect r = rt.rect;
                float[] xs = { r.xMin, r.xMax };
                float[] ys = { r.yMin, r.yMax };
                foreach (float x in xs)
                {
                    foreach (float y in ys)
                    {
                        Vector3 local = trans.InverseTransformPoint(rt.TransformPoint(new Vector3(x, y, 0f)));
                        min = new Vector3(Math.Min(min.x, local.x), Math.Min(min.y, local.y), Math.Min(min.z, local.z));
                        max = new Vector3(Math.Max(max.x, local.x), Math.Max(max.y, local.y), Math.Max(max.z, local.z));
                    }
                }
            }
            Vector3 center = (min + max) * 0.5f;
            return new Bounds(center, max - min);
        }
    }
}

/*
 * Scale handle shown on a selected photo asset. Its up and down handlers change the parent's
 * uniform scale in steps of 0.1, capped at MaxScale going up and MinScale going down. It hides
 * itself through a CanvasGroup while a RotationGizmo is dragged. LateUpdate keeps it unrotated and
 * counters the parent's scale, so it keeps a fixed on-screen size and orientation.
 */
using UnityEngine;
using GARVETEC;
using GARVETEC.PhotoEditor;

namespace GARVETEC.PhotoEditor
{
    public class ScaleGizmo : MonoBehaviour
    {

        #region Static Properties & Fields
        private const float SnapBackDuration = 0.35f;
        /// <summary>
        /// Step per press; starting from the 0.7 spawn scale, three presses up reach 1.0, the
        /// default MaxScale.
        /// </summary>
        private const float ScaleIncrement = 0.1f;
        #endregion
        #region Serialized Properties & Fields
        #endregion
        #region Properties & Fields
        /// <summary>
        /// Defaults give a 0.3 to 1.0 range; the setters accept any value.
        /// </summary>
        private float m_minScale = 0.3f;
        public float MinScale
        {
            get { return m_minScale; }
            set { m_minScale = value; }
        }

        private float m_maxScale = 1.0f;
        public float MaxScale
        {
            get { return m_maxScale; }
            set { m_maxScale = value; }
        }

        private Vector3 m_mouseDownPosition;
        private bool m_isScaling = false;

        private Vector2 m_baseDelta;
        private float m_mouseDownScale;
        #endregion
        #region Events & Delegates
        public delegate void ScaleStartHandler(ScaleGizmo scaleGizmo);
        public static event ScaleStartHandler ScaleStart;
        public delegate void ScaleEndHandler(ScaleGizmo scaleGizmo);
        public static event ScaleEndHandler ScaleEnd;
        #endregion
        #region MonoBehaviour Methods
        void Start()
        {

        }

        /// <summary>
        /// Mirrors RotationGizmo, which hides itself on this class's ScaleStart and ScaleEnd
        /// events.
        /// </summary>
        void OnEnable()
        {
            RotationGizmo.RotationStart += OnRotationStart;
            RotationGizmo.RotationEnd += OnRotationEnd;
        }

        void OnDisable()
        {
            RotationGizmo.RotationStart -= OnRotationStart;
            RotationGizmo.RotationEnd -= OnRotationEnd;
        }

        private void OnRotationStart(RotationGizmo rotationGizmo)
        {
            // Hide
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0.0f;
        }

        private void OnRotationEnd(RotationGizmo rotationGizmo)
        {
            // Show
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1.0f;
        }

        void Update()
        {

        }

        void LateUpdate()
        {
            // Maintain constant positioning and sizing
            transform.eulerAngles = Vector3.zero;
            transform.localScale = new Vector3(1.0f / transform.parent.localScale.x,
                                                1.0f / transform.parent.localScale.y, 
                                                1.0f);

        }

        #endregion
        #region Event Handler Methods
        /// <summary>
        /// Reads only x and writes it to all three axes, so a non-uniform scale becomes uniform on
        /// the first press. Example: 0.95 + 0.1 = 1.05, clamped to 1.0.
        /// </summary>
        public void OnScaleUpClick()
        {
            float scale = transform.parent.localScale.x;
            scale += ScaleIncrement;
            if (scale > MaxScale) scale = MaxScale;
            
            transform.parent.localScale = new Vector3(scale, scale, scale);
        }

        /// <summary>
        /// Example: 0.35 - 0.1 = 0.25, clamped to 0.3. The minimum is checked only on the way down
        /// and the maximum only on the way up.
        /// </summary>
        public void OnScaleDownClick()
        {
            float scale = transform.parent.localScale.x;
            scale -= ScaleIncrement;
            if (scale < MinScale) scale = MinScale;
           
            transform.parent.localScale = new Vector3(scale, scale, scale);
        }
        #endregion
    }
}

/*
 * Rotation handle shown on a selected photo asset. Pressing it records the pointer's angle around
 * the parent and the parent's z rotation, and each Update while pressed turns the parent by how
 * far that angle has moved since. This gizmo and ScaleGizmo hide each other through static
 * start/end events. LateUpdate cancels the parent's scale so the handle keeps its size, and on
 * release the gizmo's own rotation eases back to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GARVETEC.PhotoEditor;

namespace GARVETEC.PhotoEditor
{
    public class RotationGizmo : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        #region Static Properties & Fields
        /// <summary>
        /// Length in seconds of the ease-back tween after release.
        /// </summary>
        private const float SnapBackDuration = 0.35f;
        #endregion
        #region Serialized Properties & Fields
        [SerializeField] private GameObject m_arrow;
        #endregion
        #region Properties & Fields
        /// <summary>
        /// Set in OnPointerDown and cleared in OnPointerUp; Update rotates the parent only while it
        /// is true.
        /// </summary>
        private bool m_isDragging = false;
		/// <summary>
		/// Parent z angle in degrees at press time; new angles are offsets from it.
		/// </summary>
		private float m_mouseDownObjectAngle = 0.0f;
		private Vector2 m_mouseDownDelta;
        /// <summary>
        /// Pointer angle around the parent at press time. It is subtracted every frame so the
        /// object does not jump to the pointer's absolute angle.
        /// </summary>
        private float m_mouseDownDeltaAngle;
		#endregion
        #region Events & Delegates
        public delegate void RotationStartHandler(RotationGizmo rotationGizmo);
        public static event RotationStartHandler RotationStart;
        public delegate void RotationEndHandler(RotationGizmo rotationGizmo);
        public static event RotationEndHandler RotationEnd;
        #endregion
        #region MonoBehaviour Methods
        void Start()
        {
            // Calculate angle
            Vector3 arrowPosition = Camera.main.WorldToScreenPoint(m_arrow.transform.position);
            Vector3 parentPosition = Camera.main.WorldToScreenPoint(transform.parent.position);
            Vector3 current = -(arrowPosition - parentPosition).normalized;
            float angle = Mathf.Atan2(current.y, current.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Needs a CanvasGroup on this object, which the scale handlers fetch to hide and show it.
        /// </summary>
        void OnEnable()
        {
            ScaleGizmo.ScaleStart += OnScaleStart;
            ScaleGizmo.ScaleEnd += OnScaleEnd;
        }

        void OnDisable()
        {
            ScaleGizmo.ScaleStart -= OnScaleStart;
            ScaleGizmo.ScaleEnd -= OnScaleEnd;
        }

        private void OnScaleStart(ScaleGizmo scaleGizmo)
        {
            // Hide
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            // Alpha 0 only makes the handle invisible; it does not change raycast blocking.
            canvasGroup.alpha = 0.0f;
        }

        private void OnScaleEnd(ScaleGizmo scaleGizmo)
        {
            // Show
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1.0f;
        }
        void Update()
        {
            if (m_isDragging)
            {

                // Parent pivot in screen space, compared with the mouse position, which is already
                // in screen pixels.
                var screenPosition = Camera.main.WorldToScreenPoint(transform.parent.position);

                // Calculate angle
                Vector3 current = -(Input.mousePosition - screenPosition).normalized;
                float angle = Mathf.Atan2(current.y, current.x) * Mathf.Rad2Deg;

                // Make the angle relative to the one at pointer down
                angle -= m_mouseDownDeltaAngle;

                // x and y come from this gizmo's own world rotation; only z is replaced before
                // writing to the parent.
                Vector3 newEulerAngles = transform.eulerAngles;
                newEulerAngles.z = m_mouseDownObjectAngle + angle;
                transform.parent.eulerAngles = newEulerAngles;

            }


        }

        /// <summary>
        /// Inverse of the parent's x and y scale: at parent scale 0.5 the gizmo gets 2, so its
        /// on-screen size stays fixed; z stays 1.
        /// </summary>
        void LateUpdate()
        {
            // Maintain constant sizing
            transform.localScale = new Vector3(1.0f / transform.parent.localScale.x,
                                                1.0f / transform.parent.localScale.y,
                                                1.0f);
        }
        #endregion
        
        #region Event Handler Methods
        /// <summary>
        /// Records the press angle and the parent's current z, then raises RotationStart, which
        /// hides any ScaleGizmo handles.
        /// </summary>
        public void OnPointerDown(PointerEventData pointerEventData)
        {
            // Calculate angle
            var arrowPosition = Camera.main.WorldToScreenPoint(m_arrow.transform.position);
            var parentPosition = Camera.main.WorldToScreenPoint(transform.parent.position);

            Vector3 current = -(Input.mousePosition - parentPosition).normalized;
            m_mouseDownDeltaAngle = Mathf.Atan2(current.y, current.x) * Mathf.Rad2Deg;

            m_isDragging = true;
            m_mouseDownObjectAngle = transform.parent.eulerAngles.z;

            // Delta to help with offset
            m_mouseDownDelta = (Vector2)(Input.mousePosition - parentPosition).normalized;

            if (RotationStart != null)
            {
                RotationStart(this);
            }
        }

        public void OnPointerUp(PointerEventData pointerEventData)
        {
            m_isDragging = false;
            // Tweens this gizmo's rotation, not the parent's, toward zero over SnapBackDuration
            // with a quint-out ease.
            var tween = transform.rotationTo(SnapBackDuration, Vector3.zero, false);
            tween.easeType = GoEaseType.QuintOut;

            if (RotationEnd != null)
            {
                RotationEnd(this);
            }
        }
        #endregion
    }
}

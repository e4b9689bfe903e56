using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARVETEC {
    /// <summary>
    /// Turns horizontal drags on its own area (or from Drag) into a target x for the panel it
    /// drives, and eases that panel's anchored x toward the target. While disabled, drags are
    /// ignored.
    /// </summary>
    public class ProxyPanelDragger : MonoBehaviour, IDragHandler {
        [SerializeField] private RectTransform m_panel;
        [SerializeField] private CanvasScaler m_canvasScaler;
        [SerializeField] private float m_easing = 10.0f; // how fast the panel closes on the target, per second

        private float m_targetX;
        public float TargetX {
            get { return m_targetX; }
            set { m_targetX = value; }
        }

        void Update() {
            Vector3 position = m_panel.anchoredPosition3D;
            position.x = Mathf.Lerp(position.x, m_targetX, Mathf.Min(m_easing * Time.deltaTime, 1.0f));
            m_panel.anchoredPosition3D = position;
        }

        /// <summary>
        /// Deltas are in the panel's reference units.
        /// </summary>
        public void Drag(float deltaX, float deltaY) {
            if (!enabled) {
                return;
            }

            m_targetX += deltaX;
        }

        public void OnDrag(PointerEventData eventData) {
            // Pointer deltas are screen pixels; the scaler converts them to reference units, as
            // CampusTutorial does.
            float scale = m_canvasScaler.referenceResolution.x / Screen.width;
            Drag(eventData.delta.x * scale, eventData.delta.y * scale);
        }
    }
}

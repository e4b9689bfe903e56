/*
 * Shows a looping hand animation that demonstrates dragging, and really scrolls the campus while
 * the hand is "down". The steps are chained with Invoke. First the finger fades in and moves to
 * the drag start. It then drags to the end while shrunk to 0.9 scale, and moves back. Finally it
 * fades out, and the sequence restarts 1.5 seconds later. While m_fingerDown is set, LateUpdate
 * turns the finger's on-screen movement into ProxyPanelDragger.Drag calls. The first mouse press
 * ends the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GARVETEC {
    public class CampusTutorial : MonoBehaviour {
        [SerializeField] GameObject m_fingerPrefab;
        [SerializeField] Transform m_fingerStart;
        [SerializeField] Transform m_fingerDragStart;
        [SerializeField] Transform m_fingerDragEnd;
        GameObject m_finger;
        bool m_fingerDown;
        Vector3 m_prevPosition;
        ProxyPanelDragger m_proxyPanelDragger;
        CanvasScaler m_canvasScaler;
        // Use this for initialization
        void Start() {
            m_finger = (GameObject) Instantiate(m_fingerPrefab);
            m_finger.transform.SetParent(transform);
            m_finger.transform.localScale = Vector3.one;
            m_proxyPanelDragger = FindObjectOfType<ProxyPanelDragger>();
            m_canvasScaler = FindObjectOfType<CanvasScaler>();
            // Seeds the previous screen position so the first LateUpdate sees no movement.
            m_prevPosition = Camera.main.WorldToScreenPoint(m_finger.transform.position);
            StartSequence();
        }
        void StartSequence() {
            Image image = m_finger.GetComponent<Image>();
            image.color = new Color(1, 1, 1, 0);
            Go.to(image, 0.35f, new GoTweenConfig()
                .colorProp("color", new Color(1, 1, 1, 1)));
            m_finger.transform.position = m_fingerStart.transform.position;
            m_finger.transform.positionTo(1.5f, m_fingerDragStart.transform.position);
            Invoke("OnFingerReachStart", 2.5f);
        }
        void OnFingerReachStart() {
            m_finger.transform.positionTo(1.5f, m_fingerDragEnd.transform.position);
            m_finger.transform.scaleTo(0.1f, 0.9f);
            Invoke("OnFingerReachEnd", 2.5f);
            // From here until OnFingerReturnToStart clears the flag, both the drag and the return
            // trip are sent to the dragger.
            m_fingerDown = true;
        }
        void OnFingerReachEnd() {
            m_finger.transform.positionTo(1.5f, m_fingerDragStart.transform.position);
            Invoke("OnFingerReturnToStart", 2.5f);
        }
        void OnFingerReturnToStart() {
            m_fingerDown = false;
            Image image = m_finger.GetComponent<Image>();
            Go.to(image, 0.35f, new GoTweenConfig()
                .colorProp("color", new Color(1, 1, 1, 0)));
            m_finger.transform.scaleTo(0.35f, 1f);
            Invoke("StartSequence", 1.5f);
        }
        void LateUpdate() {
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(m_finger.transform.position);
            if(m_fingerDown) {
                // Converts pixel movement into canvas reference units. Example: a reference width
                // of 1024 on a 2048-pixel screen gives a factor of 0.5, so 40 pixels of finger
                // motion drags 20 units. The sign is flipped so the drag follows the finger's
                // direction.
                Vector3 diff = m_prevPosition - screenPosition;
                diff *= m_canvasScaler.referenceResolution.x / Screen.width;
                if(m_proxyPanelDragger != null) {
                    m_proxyPanelDragger.Drag(-diff.x, 0);
                }
            }
            m_prevPosition = screenPosition;
            if(Input.GetMouseButtonDown(0)) {
                Go.killAllTweensWithTarget(m_finger.GetComponent<Image>());
                Go.killAllTweensWithTarget(m_finger.transform);
                // Destroying this object also removes the finger parented under it and stops the
                // pending Invoke steps.
                Destroy(gameObject);
            }
        }
    }
}

/*
 * Keeps a horizontally dragged campus looping by holding one clone of the campus container and
 * moving the clone to whichever side the view exposes. Start restores the scroll offset saved in
 * GameTracker, measures one campus copy, creates the clone under this object and collects the
 * parallax layers. Each Update remeasures, wraps the position by one copy width while shifting the
 * dragger's target by the same amount, saves the offset and places the clone left or right.
 * Objects marked ExcludeFromCampusBoundsCheck are moved out of the hierarchy during every bounds
 * measurement and put back afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GARVETEC {
    public class CampusLooper : MonoBehaviour {
        [SerializeField] CanvasScaler m_canvasScaler;
        [SerializeField] GameObject m_campusContainer;
        [SerializeField] ProxyPanelDragger m_campusDragger;
        /// <summary>
        /// Filled again after cloning in Start, so that marked objects inside the clone are also
        /// moved out during every later measurement.
        /// </summary>
        ExcludeFromCampusBoundsCheck[] m_gameObjectsToExcludeFromBoundsCheck;
        GameObject m_campusClone;
        /// <summary>
        /// Records which side the clone is on, so PlaceCloneToLeft and PlaceCloneToRight can skip
        /// remeasuring when nothing would change.
        /// </summary>
        bool m_isCloneToLeft;
        /// <summary>
        /// Width of a single campus copy, measured in Start before the clone exists. It is only
        /// read through CampusWidth.
        /// </summary>
        float m_campusWidth;
        private static CampusLooper m_instance;
        public static CampusLooper Instance {
            get {
                return m_instance;
            }
        }
        public float CampusWidth {
            get {
                return m_campusWidth;
            }
        }
        public ProxyPanelDragger CampusDragger {
            get {
                return m_campusDragger;
            }
        }
        CampusParallax[] m_parallaxes;
        /// <summary>
        /// Instance is set in both Awake and OnEnable, so the most recently enabled looper is the
        /// one returned. OnDestroy clears it only while it still points here.
        /// </summary>
        private void Awake() {
            m_instance = this;
        }
        private void OnEnable() {
            m_instance = this;
        }
        private void Start() {
            if(m_campusContainer == null) {
                Debug.LogError("No campusContainer defined on CampusLooper Compnent.");
                return;
            }
            if(m_canvasScaler == null) {
                Debug.LogError("No canvasScaler defined on CampusLooper Compnent.");
                return;
            }
            RectTransform campus = (RectTransform)gameObject.transform;
            // Restores the offset saved by the last Update and gives the dragger the same target,
            // so the restored position and the drag target agree.
            campus.anchoredPosition3D = new Vector3(GameTracker.Instance.LastCampusX, 0);
            m_campusDragger.TargetX = GameTracker.Instance.LastCampusX;
            m_gameObjectsToExcludeFromBoundsCheck = FindObjectsOfType<ExcludeFromCampusBoundsCheck>();
            HideGameObjectsToExcludeFromBounds();
            // Measured before the clone is created, so this is the width of one copy only.
            Bounds campusBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(campus);
            ShowGameObjectsToExcludeFromBounds();
            m_campusWidth = campusBounds.size.x;
            m_campusClone = (GameObject)Instantiate(m_campusContainer);
            m_campusClone.name = m_campusContainer.name + "_Clone";
            m_campusClone.transform.SetParent(transform);
            m_campusClone.transform.localScale = new Vector3(1, 1, 1);
            m_gameObjectsToExcludeFromBoundsCheck = FindObjectsOfType<ExcludeFromCampusBoundsCheck>();
            PlaceCloneToLeft(true);
            m_parallaxes = FindObjectsOfType<CampusParallax>();
        }
        /// <summary>
        /// Sets the Canvas sortingOrder of every parallax layer whose multiplier is above zero;
        /// layers at zero or below keep their order. This relies on Start having filled
        /// m_parallaxes, and each affected layer needs a Canvas.
        /// </summary>
        public void SetCampusForegroundParallaxSortingLayer(int index) {
            int numParallaxes = m_parallaxes.Length;
            for(int i = 0; i < numParallaxes; i++) {
                CampusParallax parallax = m_parallaxes[i];
                if(parallax.ParallaxMultiplier <= 0) {
                    continue;
                }
                Canvas canvas = parallax.GetComponent<Canvas>();
                canvas.sortingOrder = index;
            }
        }
        private void PlaceCloneToLeft( bool force = false ) {
            if(!force && m_isCloneToLeft) {
                return;
            }
            RectTransform realCampus = (RectTransform)m_campusContainer.transform;
            RectTransform cloneCampus = (RectTransform)m_campusClone.transform;
            HideGameObjectsToExcludeFromBounds();
            Bounds campusBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(realCampus);
            ShowGameObjectsToExcludeFromBounds();
            // Puts the clone one measured campus width to the left of the real container, offset
            // by the container's anchorMin.x.
            cloneCampus.anchoredPosition3D = new Vector2(-campusBounds.size.x + realCampus.anchorMin.x, 0);
            m_isCloneToLeft = true;
        }
        private void PlaceCloneToRight( bool force = false ) {
            if(!force && !m_isCloneToLeft) {
                return;
            }
            RectTransform realCampus = (RectTransform)m_campusContainer.transform;
            RectTransform cloneCampus = (RectTransform)m_campusClone.transform;
            HideGameObjectsToExcludeFromBounds();
            Bounds campusBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(realCampus);
            ShowGameObjectsToExcludeFromBounds();
            cloneCampus.anchoredPosition3D = new Vector2(campusBounds.size.x - realCampus.anchorMax.x, 0);
            m_isCloneToLeft = false;
        }
        /// <summary>
        /// Moves each marked object to the scene root so that CalculateRelativeRectTransformBounds
        /// ignores it. Each call is paired with ShowGameObjectsToExcludeFromBounds, which returns
        /// the object to the parent it recorded in Awake.
        /// </summary>
        private void HideGameObjectsToExcludeFromBounds() {
            int numGameObjectsToExclude = m_gameObjectsToExcludeFromBoundsCheck.Length;
            for(int i = 0; i < numGameObjectsToExclude; i++) {
                GameObject ex = m_gameObjectsToExcludeFromBoundsCheck[i].gameObject;
                ex.transform.SetParent(transform.root);
            }
        }
        private void ShowGameObjectsToExcludeFromBounds() {
            int numGameObjectsToExclude = m_gameObjectsToExcludeFromBoundsCheck.Length;
            for(int i = 0; i < numGameObjectsToExclude; i++) {
                GameObject ex = m_gameObjectsToExcludeFromBoundsCheck[i].gameObject;
                ex.transform.SetParent(m_gameObjectsToExcludeFromBoundsCheck[i].BaseParent);
            }
        }
        private void Update() {
            RectTransform campus = (RectTransform)gameObject.transform;
            HideGameObjectsToExcludeFromBounds();
            Bounds campusBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(campus);
            ShowGameObjectsToExcludeFromBounds();
            // The measured bounds now include the clone under this object, so half of them is used
            // as the width of one copy.
            float campusWidth = campusBounds.size.x * 0.5f;
            // Estimates the left edge: the position, minus the pivot's share of the rect width,
            // plus a quarter of the full measured width.
            float campusLeft = campus.anchoredPosition.x - campus.rect.width * campus.pivot.x + campusWidth * 0.5f;
            // Wraps by one copy width and moves the dragger's target the same way, so the visible
            // content stays continuous. Example: measured width 4000 gives campusWidth 2000; x =
            // -2100 becomes -100, and TargetX rises by 2000.
            if(campus.anchoredPosition3D.x < -campusWidth) {
                m_campusDragger.TargetX += campusWidth;
                campus.anchoredPosition3D = new Vector3(campus.anchoredPosition3D.x + campusWidth, campus.anchoredPosition3D.y);
            } else if(campus.anchoredPosition3D.x > campusWidth){
                m_campusDragger.TargetX -= campusWidth;
                campus.anchoredPosition3D = new Vector3(campus.anchoredPosition3D.x - campusWidth, campus.anchoredPosition3D.y);
            }
            // Saved every frame so that Start can restore this offset when the campus is built
            // again.
            GameTracker.Instance.LastCampusX = campus.anchoredPosition3D.x;
            // When campusLeft is above zero the clone goes to the left, otherwise to the right.
            // Either call does nothing if the clone is already on that side.
            if(campusLeft > 0) {
                PlaceCloneToLeft();
            } else {
                PlaceCloneToRight();
            }
        }
        private void OnDestroy() {
            if(m_instance == this) {   
                m_instance = null;
            }
        }
    }
}

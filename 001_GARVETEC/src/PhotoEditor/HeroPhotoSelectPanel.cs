/*
 * A paged picker that shows the configured hero photo assets nine at a time in a grid. Each page
 * change destroys the grid's children and instantiates an entry prefab for each asset on the page,
 * handing it its PhotoAsset. Paging wraps in both directions, enabling the panel returns it to the
 * first page, and the back button or Escape hides it through PanelManager. The static Instance
 * points at the most recently awakened panel until that panel is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor {
    public class HeroPhotoSelectPanel : MonoBehaviour {
        #region Private Variables

        private const int PhotosPerPage = 9;
        private const float BaseAspectRatio = 4.0f / 3.0f;
        private const float SpacingPerAspect = 125.0f;

        [SerializeField] private GameObject m_heroPhotoEntryPrefab;
        [SerializeField] private PhotoAsset[] m_heroPhotoAssets;
        [SerializeField] private GridLayoutGroup m_grid;

        private int m_currentPage;

        private static HeroPhotoSelectPanel m_instance;

        #endregion

        #region Public Properties

        public int NumPages {
            // Rounds up: 20 assets give ceil(20 / 9) = 3 pages, and 0 assets give 0.
            get { return (int)Mathf.Ceil(m_heroPhotoAssets.Length / (float)PhotosPerPage); }
        }

        public static HeroPhotoSelectPanel Instance {
            get { return m_instance; }
        }

        public PhotoAsset[] HeroPhotoAssets {
            get { return m_heroPhotoAssets; }
        }

        #endregion

        #region Methods

        void Awake() {
            m_instance = this;
        }

        void Start() {
            ShowPhotosForPage(0);

            // widen the grid spacing on screens wider than 4:3
            float aspect = (float)Screen.width / (float)Screen.height;
            Vector2 spacing = m_grid.spacing;
            // At 16:9 (about 1.778) the spacing is (1.778 - 1.333) * 125, about 55.6; at 4:3 or
            // narrower, it stays 0.
            spacing.x = Mathf.Max(0.0f, (aspect - BaseAspectRatio) * SpacingPerAspect);
            m_grid.spacing = spacing;
        }

        void OnEnable() {
            // On first activation OnEnable runs before Start, so the first page is built twice
            // then.
            m_currentPage = 0;
            ShowPhotosForPage(0);
        }

        private void ShowPhotosForPage(int page) {
            // Destroy takes effect at the end of the frame, so the old entries remain as children
            // until then.
            foreach (Transform child in m_grid.transform) {
                GameObject.Destroy(child.gameObject);
            }

            // With 20 assets, page 2 covers indices 18 and 19: the start is 18, and the end is
            // min(27, 20) = 20.
            int end = Mathf.Min(page * PhotosPerPage + PhotosPerPage, m_heroPhotoAssets.Length);
            for (int i = page * PhotosPerPage; i < end; ++i) {
                PhotoAsset asset = m_heroPhotoAssets[i];

                GameObject entryObj = (GameObject)GameObject.Instantiate(m_heroPhotoEntryPrefab, Vector3.zero, Quaternion.identity);
                // SetParent keeps the world position by default, so the local position and scale
                // are reset afterwards to place the entry in the grid's space.
                entryObj.transform.SetParent(m_grid.transform);
                entryObj.transform.localPosition = Vector3.zero;
                entryObj.transform.localScale = Vector3.one;

                HeroPhotoEntry entry = entryObj.GetComponent<HeroPhotoEntry>();
                entry.PhotoAsset = asset;
            }
        }

        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                OnBackButtonClick();
            }
        }

        public void OnDestroy() {
            if (m_instance == this) {
                m_instance = null;
            }
        }

        #endregion

        #region Callbacks

        public void OnBackButtonClick() {
            PanelManager.Instance.HidePanel(gameObject, false);
        }

        public void OnNextPageButtonClick() {
            m_currentPage++;
            // Moving past the last page wraps to page 0; with 3 pages, page 2 goes to 0.
            if (m_currentPage > NumPages - 1) {
                m_currentPage = 0;
            }

            ShowPhotosForPage(m_currentPage);
        }

        public void OnPrevPageButtonClick() {
            m_currentPage--;
            if (m_currentPage < 0) {
                // Moving back from page 0 wraps to the last page; with 3 pages, page 0 goes to 2.
                m_currentPage = NumPages - 1;
            }

            ShowPhotosForPage(m_currentPage);
        }

        #endregion
    }
}

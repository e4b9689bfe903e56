/*
 * Drives the home campus screen. It plays the music, shows the welcome panel once, checks the
 * daily reward, and sends building buttons to scene transitions or panels. Each building click
 * fires a "Pressed" trigger on objects with that button's name, then turns off dragging and
 * CanvasGroup input until EnableInteraction is called. While the panel is enabled, the options
 * panel and tokens widget events raise the foreground parallax sorting order through CampusLooper.
 */
using UnityEngine;
namespace GARVETEC {
    public class CampusPanel : MonoBehaviour {
        [SerializeField] GameObject m_studentCenterButton;
        [SerializeField] GameObject m_activityCenterButton;
        [SerializeField] GameObject m_dormsButton;
        [SerializeField] GameObject m_artClassButton;
        [SerializeField] GameObject m_theatreButton;
        [SerializeField] SkeletonAnimator m_wonderWomanSkeletonAnimator;
        CanvasGroup m_canvasGroup;
        private static CampusPanel m_instance;
        public static CampusPanel Instance {
            get {
                return m_instance;
            }
        }
        private void Awake() {
            m_instance = this;
        }
        // Use this for initialization
        void Start() {
            AudioManager.Instance.PlayMusic("music_get_your_cape_on");
            m_canvasGroup = GetComponent<CanvasGroup>();
            // The flag is set before the panel is shown, so the welcome panel appears only while
            // the flag is still false.
            if(!GameTracker.Instance.HasSeenWelcomeMessage) {
                GameTracker.Instance.HasSeenWelcomeMessage = true;
                PanelManager.Instance.ShowPanel("WelcomePanel");
            }
            GameTracker.Instance.CheckDailyReward();
        }
        /// <summary>
        /// Subscriptions are added on enable and removed on disable, so the static events never
        /// call a disabled panel.
        /// </summary>
        void OnEnable() {
            OptionsPanel.Show += OnOptionsPanelShow;
            TokensWidget.Click += OnTokensWidgetClick;
        }
        void OnDisable() {
            OptionsPanel.Show -= OnOptionsPanelShow;
            TokensWidget.Click -= OnTokensWidgetClick;
        }
        void OnOptionsPanelShow() {
            // Both handlers apply sorting order 3 to the foreground parallax layers, the same
            // value that OnTheatreButtonClick uses.
            CampusLooper.Instance.SetCampusForegroundParallaxSortingLayer(3);
        }
        void OnTokensWidgetClick() {
            CampusLooper.Instance.SetCampusForegroundParallaxSortingLayer(3);
        }
        // Update is called once per frame
        void Update() {
            // Checking interactable keeps Escape from opening a quit prompt while interaction is
            // disabled, for example after a building was clicked.
            if(m_canvasGroup.interactable && Input.GetKeyDown(KeyCode.Escape)) {
                MessageBoxYesNoPanel.Show(Locale.Instance.GetString("QUIT_CONFIRM_APP_HEADING"), Locale.Instance.GetString("QUIT_CONFIRM_APP_BODY"), OnQuitConfirmYes);
            }
        }
        void OnQuitConfirmYes() {
            Application.Quit();
        }
        public void OnStudentCenterButtonClick() {
            HeroTransitionCanvas.Instance.TransitionToScene("StudentCenterScene");
            DisableInteraction();
            FirePressedAnimationForButtons("StudentCenterButton");
        }
        public void OnActivityCenterButtonClick() {
            HeroTransitionCanvas.Instance.TransitionToScene("ActivityCenterScene");
            DisableInteraction();
            FirePressedAnimationForButtons("ActivityCenterButton");
        }
        public void OnDormsButtonClick() {
            HeroTransitionCanvas.Instance.TransitionToScene("AvatarCreatorCharacterSelectScene");
            DisableInteraction();
            FirePressedAnimationForButtons("DormsButton");
        }
        /// <summary>
        /// Unlike the other buildings, the theatre opens a panel in this scene instead of changing
        /// scene, so it also raises the foreground parallax order.
        /// </summary>
        public void OnTheatreButtonClick() {
            PanelManager.Instance.ShowPanel("TheatrePanel");
            CampusLooper.Instance.SetCampusForegroundParallaxSortingLayer(3);
            FirePressedAnimationForButtons("TheatreButton");
            DisableInteraction();
        }
        public void OnArtBuildingClick() {
            HeroTransitionCanvas.Instance.TransitionToScene("PhotoEditorScene");
            DisableInteraction();
            FirePressedAnimationForButtons("ArtClassButton");
        }
        public void FirePressedAnimationForButtons(string name) {
            // Searches every active GameObject by exact name and fires "Pressed" on each match.
            // Each match is expected to carry an Animator.
            GameObject[] objs = FindObjectsOfType<GameObject>();
            foreach(GameObject obj in objs){
                if(obj.name == name){
                    Animator a = obj.GetComponent<Animator>();
                    a.SetTrigger("Pressed");
                }
            }
        }
        public void EnableInteraction() {
            // Expects a CampusLooper on this same GameObject. The CanvasGroup is fetched again, so
            // this also works before Start has cached it.
            CampusLooper looper = GetComponent<CampusLooper>();
            looper.CampusDragger.enabled = true;
            m_canvasGroup = GetComponent<CanvasGroup>();
            m_canvasGroup.interactable = true;
        }

        public void DisableInteraction() {
            CampusLooper looper = GetComponent<CampusLooper>();
            looper.CampusDragger.enabled = false;
            m_canvasGroup = GetComponent<CanvasGroup>();
            m_canvasGroup.interactable = false;
        }
        public void BringWonderWomanToFront() {
            // Switches the skeleton animator's renderer between the "DefaultFront" and "Default"
            // sorting layers.
            m_wonderWomanSkeletonAnimator.renderer.sortingLayerName = "DefaultFront";
        }
        public void SendWonderWomanToBack() {
            m_wonderWomanSkeletonAnimator.renderer.sortingLayerName = "Default";
        }
        public void OnDestroy() {
            if(m_instance == this) {
                m_instance = null;
            }
        }
    }
}

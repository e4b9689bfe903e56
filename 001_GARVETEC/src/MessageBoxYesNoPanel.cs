/*
 * A two-button message box. Show opens the named panel through PanelManager, sets an upper-cased
 * heading and the body, and stores optional Yes and No callbacks. Each button runs its callback
 * once, clears it and hides the panel. Escape counts as No, so a dismissal always takes the No
 * path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC {
    public class MessageBoxYesNoPanel : MonoBehaviour {
        #region Serialized Variables

        [SerializeField] private Text m_heading;
        [SerializeField] private Text m_body;

        #endregion

        #region Events

        public event YesClickHandler YesClick;

        public event NoClickHandler NoClick;

        #endregion

        #region Private Variables

        /// <summary>
        /// Stored separately, so pressing one button leaves the other's callback set until the next
        /// Show replaces it.
        /// </summary>
        private System.Action m_onYesClick;
        private System.Action m_onNoClick;

        #endregion

        #region Public Properties

        public Text Heading {
            get { return m_heading; }
        }

        public Text Body {
            get { return m_body; }
        }

        public System.Action OnYesClick {
            get { return m_onYesClick; }
            set { m_onYesClick = value; }
        }

        public System.Action OnNoClick {
            get { return m_onNoClick; }
            set { m_onNoClick = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start() {}
        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // Escape is handled as No, never as Yes.
                OnNoButtonClick();
            }
        }

        public static void Show(string headingText, string bodyText, System.Action onYes = null, System.Action onNo = null) {
            GameObject obj = PanelManager.Instance.ShowPanel("MessageBoxYesNoPanel");

            // The panel's component is taken from the object ShowPanel returned.
            MessageBoxYesNoPanel panel = obj.GetComponent<MessageBoxYesNoPanel>();

            panel.OnYesClick = onYes;
            panel.OnNoClick = onNo;

            panel.Heading.text = headingText.ToUpper();
            panel.Body.text = bodyText;
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Raises the button click event.
        /// </summary>
        public void OnYesButtonClick() {
            // The callback runs before the panel hides, so it sees the panel still showing.
            if (m_onYesClick != null) {
                m_onYesClick();
            }

            // Cleared so that a later display without a Yes callback cannot repeat this one.
            m_onYesClick = null;
            PanelManager.Instance.HidePanel(gameObject);
        }

        /// <summary>
        /// Raises the button click event.
        /// </summary>
        public void OnNoButtonClick() {
            if (m_onNoClick != null) {
                m_onNoClick();
            }

            // Only the No callback is cleared here; the Yes callback stays until Show overwrites
            // it.
            m_onNoClick = null;
            PanelManager.Instance.HidePanel(gameObject);
        }

        #endregion

        #region Handlers

        public delegate void YesClickHandler();
        public delegate void NoClickHandler();

        #endregion
    }
}

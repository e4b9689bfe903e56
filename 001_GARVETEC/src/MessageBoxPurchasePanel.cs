/*
 * A Yes/No purchase confirmation. Show opens the named panel, puts the amount both into the body
 * in place of %N and into a separate label, and stores two optional callbacks. Each button runs
 * its own callback, if any, and then hides the panel. No key input is handled, and the callbacks
 * are not cleared after use, so the next Show overwrites both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC {
    public class MessageBoxPurchasePanel : MonoBehaviour {
        #region Serialized Variables

        [SerializeField] private Text m_heading;
        [SerializeField] private Text m_body;
        [SerializeField] private Text m_amount;

        #endregion

        #region Events

        /// <summary>
        /// Declared beside the Action callbacks; the button handlers here call only the callbacks.
        /// </summary>
        public event YesClickHandler YesClick;

        public event NoClickHandler NoClick;

        #endregion

        #region Private Variables

        /// <summary>
        /// Each is replaced on every Show, including with null when that argument is left out.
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

        public Text Amount {
            get { return m_amount; }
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
        void Update() {}

        public static void Show(string headingText, string bodyText, int amount, System.Action onYes = null, System.Action onNo = null) {
            GameObject obj = PanelManager.Instance.ShowPanel("MessageBoxPurchasePanel");

            MessageBoxPurchasePanel panel = obj.GetComponent<MessageBoxPurchasePanel>();

            // Both callbacks are assigned every time, so passing no onNo removes one left by an
            // earlier Show.
            panel.OnYesClick = onYes;
            panel.OnNoClick = onNo;

            panel.Heading.text = headingText.ToUpper();
            // Every %N in the body becomes the amount; for example, "Spend %N tokens?" with 50
            // gives "Spend 50 tokens?".
            panel.Body.text = bodyText.Replace("%N", amount.ToString());
            panel.Amount.text = amount.ToString();
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Raises the button click event.
        /// </summary>
        public void OnYesButtonClick() {
            // The callback runs before the panel hides, so it can open another panel while this
            // one is still showing.
            if (m_onYesClick != null) {
                m_onYesClick();
            }

            PanelManager.Instance.HidePanel(gameObject);
        }

        /// <summary>
        /// Raises the button click event.
        /// </summary>
        public void OnNoButtonClick() {
            // Same order as the Yes button: the callback first, then the panel is hidden.
            if (m_onNoClick != null) {
                m_onNoClick();
            }

            PanelManager.Instance.HidePanel(gameObject);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Parameterless handler types for the YesClick and NoClick events.
        /// </summary>
        public delegate void YesClickHandler();
        public delegate void NoClickHandler();

        #endregion
    }
}

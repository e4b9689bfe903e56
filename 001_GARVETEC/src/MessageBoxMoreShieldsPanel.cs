/*
 * A one-button message box that also shows a token count. Show asks PanelManager to open the panel
 * by name, fills the heading, body and token text, and stores an optional callback. The OK button
 * or Escape runs that callback once and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC {
    public class MessageBoxMoreShieldsPanel : MonoBehaviour {
        #region Serialized Variables

        [SerializeField] private Text m_heading;
        [SerializeField] private Text m_body;
        [SerializeField] private Text m_tokens;

        #endregion

        #region Private Variables

        /// <summary>
        /// Set on each Show and cleared after it runs, so a reused panel does not carry an old
        /// callback forward.
        /// </summary>
        private System.Action m_onOkClick;

        #endregion

        #region Public Properties

        public Text Heading {
            get { return m_heading; }
        }

        public Text Body {
            get { return m_body; }
        }

        public System.Action OnOkClick {
            get { return m_onOkClick; }
            set { m_onOkClick = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start() {}
        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                OnOkButtonClick();
            }
        }

        public static void Show(string headingText, string bodyText, int tokens, System.Action onOk = null) {
            GameObject obj = PanelManager.Instance.ShowPanel("MessageBoxMoreShieldsPanel");
            // When PanelManager returns no object, the message is dropped and onOk is never
            // called.
            if (obj == null) {
                return;
            }

            MessageBoxMoreShieldsPanel panel = obj.GetComponent<MessageBoxMoreShieldsPanel>();

            panel.OnOkClick = onOk;

            // Headings are always shown in upper case.
            panel.Heading.text = headingText.ToUpper();
            panel.Body.text = bodyText;
            // The static method can reach the private field of the panel it fetched, because both
            // belong to the same class.
            panel.m_tokens.text = tokens.ToString();
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Raises the button click event.
        /// </summary>
        public void OnOkButtonClick() {
            if (m_onOkClick != null) {
                m_onOkClick();
            }

            // Cleared after the call, so the next Show starts with no leftover callback.
            m_onOkClick = null;
            PanelManager.Instance.HidePanel(gameObject);
        }

        #endregion
    }
}

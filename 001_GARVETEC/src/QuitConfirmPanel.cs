using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC {
    /// <summary>
    /// Asks before leaving a scene. Shown through PanelManager by name; Yes raises Quit and goes to
    /// the scene given to Show, No and Escape raise Cancel.
    /// </summary>
    public class QuitConfirmPanel : MonoBehaviour {
        #region Serialized Variables

        [SerializeField] private Text m_heading;
        [SerializeField] private Text m_body;

        #endregion

        #region Events

        public delegate void QuitHandler();
        public static event QuitHandler Quit;

        public delegate void CancelHandler();
        public static event CancelHandler Cancel;

        #endregion

        #region Private Variables

        private string m_sceneName;

        #endregion

        #region Methods

        void Update() {
            // Escape counts as No.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                OnNoButtonClick();
            }
        }

        public static void Show(string headingText, string bodyText, string sceneName) {
            GameObject obj = PanelManager.Instance.ShowPanel("QuitConfirmPanel");
            QuitConfirmPanel panel = obj.GetComponent<QuitConfirmPanel>();
            panel.m_sceneName = sceneName;
            panel.m_heading.text = headingText;
            panel.m_body.text = bodyText;
        }

        #endregion

        #region Callbacks

        public void OnYesButtonClick() {
            if (Quit != null) {
                Quit();
            }

            PanelManager.Instance.HidePanel(gameObject);
            HeroTransitionCanvas.Instance.TransitionToScene(m_sceneName);
        }

        public void OnNoButtonClick() {
            if (Cancel != null) {
                Cancel();
            }

            PanelManager.Instance.HidePanel(gameObject);
        }

        #endregion
    }
}

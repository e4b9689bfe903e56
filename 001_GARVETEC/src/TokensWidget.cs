using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC {
    /// <summary>
    /// The HUD token counter. Its button raises the static Click event.
    /// </summary>
    public class TokensWidget : MonoBehaviour {
        public delegate void ClickHandler();
        public static event ClickHandler Click;

        [SerializeField] private Button m_button;

        private static TokensWidget m_instance;
        public static TokensWidget Instance {
            get {
                return m_instance;
            }
        }

        void Awake() {
            m_instance = this;
            if (m_button == null) {
                m_button = GetComponent<Button>();
            }
        }

        public void OnClick() {
            if (Click != null) {
                Click();
            }
        }

        public void DisableButton() {
            m_button.interactable = false;
        }
    }
}

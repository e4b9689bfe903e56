using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC {
    /// <summary>
    /// Shows the token balance plus DisplayedValueOffset, which the reward fly-ins lower and then
    /// count back up.
    /// </summary>
    public class TokensTextField : MonoBehaviour {
        [SerializeField] private Text m_text;

        private int m_displayedValueOffset;
        public int DisplayedValueOffset {
            get { return m_displayedValueOffset; }
            set { m_displayedValueOffset = value; }
        }

        void Awake() {
            if (m_text == null) {
                m_text = GetComponent<Text>();
            }
        }

        void OnEnable() {
            UpdateText();
        }

        void Update() {
            // The balance can change anywhere, so the text is refreshed every frame.
            UpdateText();
        }

        private void UpdateText() {
            m_text.text = (GameTracker.Instance.NumTokens + m_displayedValueOffset).ToString();
        }
    }
}

/*
 * Plays the serialized sound-effect clip through AudioManager each time the Button on this same
 * GameObject is clicked. The listener is added once in Awake, and RequireComponent keeps that
 * Button present.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GARVETEC {
    [RequireComponent(typeof(Button))]
    public class ButtonClickSfx : MonoBehaviour {
        private Button m_button;
        [SerializeField] private string m_clipName = "ui_click_1";
        public ButtonClickSfx() {
        }
        private void Awake() {
            m_button = GetComponent<Button>();
            m_button.onClick.AddListener(() => {
                OnButtonClicked();
            });
        }
        private void OnButtonClicked() {
            AudioManager.Instance.PlaySfx(m_clipName);
        }
    }
}

/*
 * Shows the finished costume after CostumeCreator's Done button. Each time it is enabled, it
 * builds its own avatar from CostumeCreator.Instance.CurrentCostumeDefinition, and it destroys
 * that avatar when disabled, so the latest edits always show. Edit swaps back to the creator.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GARVETEC.CostumeCreator {
    public class CostumeCreatorRecap : MonoBehaviour {
        static CostumeCreatorRecap m_instance;
        [SerializeField] RectTransform m_avatarTransform;
        GameObject m_costume;
        public static CostumeCreatorRecap Instance {
            get {
                return m_instance;
            }
            set {
                m_instance = value;
            }
        }
        private void Awake() {
            m_instance = this;
        }
        private void Start() {
        }
        private void Update() {
        }
        void OnEnable() {
            // Requires CostumeCreator.Instance, which the creator's Awake sets.
            m_costume = CostumeCreator.Instance.CurrentCostumeDefinition.InstantiateCostume();
            m_costume.transform.SetParent(m_avatarTransform);
            m_costume.transform.localPosition = Vector3.zero;
            m_costume.transform.localScale = Vector3.one;
        }
        void OnDisable() {
            Destroy(m_costume);
        }
        private void OnDestroy() {
            if(m_instance == this) {
                m_instance = null;
            }
        }
        public void OnEditButtonClick() {
            Debug.Log("OnEditButtonClick()");
            gameObject.SetActive(false);
            CostumeCreator.Instance.gameObject.SetActive(true);
        }
        public void OnSaveButtonClick() {
            Debug.Log("OnSaveButtonClick()");
            // The creator's coroutine is started on this object because the creator was
            // deactivated by its Done button, and a coroutine cannot start on an inactive
            // GameObject.
            StartCoroutine(CostumeCreator.Instance.SaveToCameraRoll());
        }
    }
}

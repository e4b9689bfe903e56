using UnityEngine;
namespace GARVETEC {
    public class Boot : MonoBehaviour {
        [SerializeField] LogoParadePanel m_logoParadePanel;
        [SerializeField] GameObject[] m_objectsToDestroy;
        public Boot() {
        }
        private void Start() {
            // This always replaces the serialized reference with the LogoParadePanel found in the
            // scene.
            m_logoParadePanel = FindObjectOfType<LogoParadePanel>();
            m_logoParadePanel.Play();
        }
    }
}

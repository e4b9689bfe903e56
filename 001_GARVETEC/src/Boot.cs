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
            m_logoParadePanel.Play(OnLogoParadeComplete);
        }
        /// <summary>
        /// Once the last logo has faded, the boot scene's objects are removed and the home scene
        /// is loaded.
        /// </summary>
        private void OnLogoParadeComplete() {
            if(m_objectsToDestroy != null) {
                foreach(GameObject objectToDestroy in m_objectsToDestroy) {
                    Destroy(objectToDestroy);
                }
            }
            LoadingCanvas.LoadScene("HomeScene");
        }
    }
}

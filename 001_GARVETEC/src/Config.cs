/*
 * Provides a persistent Config singleton, created on first access by instantiating the Resources
 * prefab "Prefabs/_Config". The prefab's Awake registers the instance during Instantiate, which is
 * why the getter can return m_instance right afterwards. Extra copies log an error but are not
 * destroyed.
 */
using UnityEngine;
namespace GARVETEC {
    public class Config : MonoBehaviour {
        [SerializeField] GameConfig m_gameConfig;
        static Config m_instance = null;
        public static Config Instance {
            get {
                if(m_instance == null) {
                    GameObject go = (GameObject) Instantiate(Resources.Load("Prefabs/_Config"));
                    go.name = "_Config";
                }
                return m_instance;
            }
        }
        public GameConfig GameConfig {
            get {
                return m_gameConfig;
            }
        }
        private void Awake() {
            DontDestroyOnLoad(gameObject);
            if(m_instance == null) {
                m_instance = this;
            } else if(m_instance != this) {
                Debug.LogError("Cannot instantiate multiple Config Components!");
            }
        }
        private void Start() {
        }
        private void Update() {
        }
    }
}

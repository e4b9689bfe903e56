using System.Collections.Generic;
using UnityEngine;
namespace GARVETEC {
    /// <summary>
    /// Holds the CharacterInfo of every hero, set on its prefab (Resources/Prefabs/Managers).
    /// </summary>
    public class CharacterManager : MonoBehaviour {
        [SerializeField] List<CharacterInfo> m_characterInfos = new List<CharacterInfo>();
        static CharacterManager m_instance = null;
        public static CharacterManager Instance {
            get {
                if(m_instance == null) {
                    GameObject prefab = Resources.Load<GameObject>("Prefabs/Managers/CharacterManager");
                    GameObject instance = GameObject.Instantiate(prefab) as GameObject;
                    instance.name = prefab.name;
                }
                return m_instance;
            }
        }
        private void Awake() {
            if(m_instance != null) {
                Debug.LogError("Cannot instantiate more than one CharacterManager!");
                Destroy(gameObject);
            }
            else {
                m_instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }
        /// <summary>
        /// Returns null for a hero with no entry; the data has one per Character value.
        /// </summary>
        public CharacterInfo GetCharacterInfo(Character character) {
            for(int i = 0, count = m_characterInfos.Count; i < count; i++) {
                if(m_characterInfos[i].Character == character) {
                    return m_characterInfos[i];
                }
            }
            return null;
        }
    }
}

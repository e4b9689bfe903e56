/*
 * Records its parent in Awake so CampusLooper can move it to the scene root while measuring bounds
 * and then put it back.
 */
using UnityEngine;
namespace GARVETEC {
    public class ExcludeFromCampusBoundsCheck : MonoBehaviour {
        Transform m_baseParent;
        public Transform BaseParent {
            get {
                return m_baseParent;
            }
        }
        void Awake() {
            m_baseParent = transform.parent;
        }
        void Start() {
        }
        void Update() {
        }
    }
}

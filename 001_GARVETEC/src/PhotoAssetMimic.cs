/*
 * Copies another object's local position, rotation and scale onto this game object, once in Start
 * and again in every Update. GameObjectTarget must be set before Start runs. Whenever it is null
 * or destroyed, the mimic destroys its own game object.
 */
using UnityEngine;

namespace GARVETEC
{
    public class PhotoAssetMimic: MonoBehaviour
    {
        private GameObject m_gameObjectTarget;
        public GameObject GameObjectTarget
        {
            get { return m_gameObjectTarget; }
            set { m_gameObjectTarget = value; }
        }

        void Start()
        {
            if(GameObjectTarget == null)
            {
                Destroy(this.gameObject);
                return;
            }

            // Only local values are copied, so the two objects line up only when their parents
            // share the same transform.
            transform.localPosition = GameObjectTarget.transform.localPosition;
            transform.localRotation = GameObjectTarget.transform.localRotation;
            transform.localScale = GameObjectTarget.transform.localScale;
        }

        void Update()
        {
            if (GameObjectTarget == null)
            {
                Destroy(this.gameObject);
                return;
            }

            transform.localPosition = GameObjectTarget.transform.localPosition;
            transform.localRotation = GameObjectTarget.transform.localRotation;
            transform.localScale = GameObjectTarget.transform.localScale;
        }
    }
}

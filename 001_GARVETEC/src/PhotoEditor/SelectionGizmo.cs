/*
 * Selection outline for a photo asset; its only work is applying the inverse of its parent's x and
 * y scale each LateUpdate, which keeps a constant on-screen size.
 */
using UnityEngine;

namespace GARVETEC.PhotoEditor
{
    public class SelectionGizmo : MonoBehaviour
    {
        #region Unity Methods
        void Start()
        {

        }

        void Update()
        {

        }

        public void LateUpdate()
        {
            // Maintain constant sizing
            transform.localScale = new Vector3(1.0f / transform.parent.localScale.x,
                                                   1.0f / transform.parent.localScale.y,
                                                   1.0f);
        }
        #endregion
    }
}

/*
 * Component with empty Start and Update; it holds no state or behaviour.
 */
using UnityEngine;

namespace GARVETEC.PhotoEditor
{
    public class SavePhotoButton : MonoBehaviour
    {
        #region Unity Methods
        void Start()
        {

        }


        void Update()
        {

        }
        #endregion
    }
}

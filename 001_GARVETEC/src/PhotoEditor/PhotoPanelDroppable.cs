/*
 * Attached to a newly spawned photo asset, it waits for that asset's drag release. If the pointer
 * is then over any photo panel's 2D collider, it hands the asset to that panel and removes itself.
 * The handler for the static ReleaseDrag event is attached only while enabled, so destroying the
 * component also detaches it.
 */
using UnityEngine;

namespace GARVETEC.PhotoEditor
{
    public class PhotoPanelDroppable : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Nothing here sets it to false, so a successful drop always destroys this component.
        /// </summary>
        private bool m_destroyWhenDropped = true;
        #endregion
        #region Unity Methods
        void Start()
        {

        }

        void Update()
        {

        }

        void OnEnable()
        {
            DraggableObject2d.ReleaseDrag += OnReleaseDrag;
        }

        void OnDisable()
        {
            DraggableObject2d.ReleaseDrag -= OnReleaseDrag;
        }
        #endregion
        #region Event Handler Methods

        private void OnReleaseDrag(DraggableObject2d draggableObject2d)
        {
            // ReleaseDrag is heard for every draggable; only this item's own release drops it.
            if (draggableObject2d.gameObject != gameObject)
            {
                return;
            }

            // Get the mouse cursor screen position
            var screenPosition = (Vector2)Input.mousePosition;

            // Check if it intersects any photo panels
            var photoPanels = FindObjectsOfType<PhotoPanel>();
            int count = photoPanels.Length;
            for (int i = 0; i < count; ++i)
            {
                PhotoPanel photoPanel = photoPanels[i];
                
                // Converts with the main camera, so panel colliders must sit in that camera's
                // world space.
                var worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
                if (photoPanel.GetComponent<Collider2D>().OverlapPoint(worldPosition))
                {
                    // The cast assumes the released object is a DraggablePhotoAsset.
                    DraggablePhotoAsset draggablePhotoAsset = (DraggablePhotoAsset)draggableObject2d;

                    // True only for plain overlays; an asset with any frame or filter definitions
                    // is consumed by the panel instead of staying selectable.
                    bool showManipulator = (draggablePhotoAsset.PhotoAsset.FrameDefinitions == null ||
                                   draggablePhotoAsset.PhotoAsset.FrameDefinitions.Length == 0) &&
                                       (draggablePhotoAsset.PhotoAsset.FilterDefinitions == null ||
                                   draggablePhotoAsset.PhotoAsset.FilterDefinitions.Length == 0);

                    photoPanel.AddPhotoAsset(gameObject, showManipulator);
                    
                    // Destroy the drop component unless set otherwise
                    if (m_destroyWhenDropped)
                    {
                        Destroy(this);
                    }

                    // The first panel hit wins, in the order FindObjectsOfType returns them.
                    break;
                }
            }
        }
        #endregion
    }
}

using UnityEngine;
using System.Collections.Generic;
using GARVETEC.PhotoEditor;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor
{
    /// <summary>
    /// Drop target. A placed object is reparented here and listed in m_placedObjects, and a copy on
    /// the mimic canvas displays its graphics. Frame and filter assets are not kept: a frame sets
    /// the sprite on the Frame child, and a filter goes on the mimic canvas camera.
    /// </summary>
    public class PhotoPanel : MonoBehaviour
    {
        #region Fields
        private Collider2D m_collider;
        private GameObject m_canvas;
        #endregion
        #region Events & Delegates
        public delegate void AddPhotoAssetHandler(PhotoAsset photoAsset);
        /// <summary>
        /// Static event raised for every added asset, frames and filters included, after the asset
        /// has been applied.
        /// </summary>
        public static event AddPhotoAssetHandler PhotoAssetAdd;
        #endregion

        #region Fields
        #region Members
        /// <summary>
        /// The objects placed on the panel
        /// </summary>
        private List<GameObject> m_placedObjects = new List<GameObject>();
        /// <summary>
        /// The position where the frame sprite should be displayed.
        /// </summary>
        private Vector2 m_framePosition = new Vector2(0.0f, 0.0f);
        private PhotoAsset m_lastAddedFilter;
        private PhotoAsset m_lastAddedFrame;

        private GameObject m_frame;
        #endregion
        #endregion
        #region Properties
        public PhotoAsset LastAddedFilter
        {
            get { return m_lastAddedFilter; }
            set { m_lastAddedFilter = value; }
        }

        public PhotoAsset LastAddedFrame
        {
            get { return m_lastAddedFrame; }
            set { m_lastAddedFrame = value; }
        }

        public GameObject Frame
        {
            get { return m_frame; }
        }
        #endregion

        #region MonoBehaviour Functions

        /// <summary>
        /// Requires PhotoEditor.Instance to be set. The panel then moves under the canvas it
        /// creates.
        /// </summary>
        private void Start()
        {
            m_collider = GetComponent<Collider2D>();

            // Create a canvas
            m_canvas = GameObject.Instantiate(Resources.Load("Prefabs/PhotoEditor/PhotoPanelCanvas")) as GameObject;
            m_canvas.transform.SetParent(PhotoEditor.Instance.transform);
            var canvasRectTransform = m_canvas.transform as RectTransform;
            canvasRectTransform.localScale = Vector3.one;
            canvasRectTransform.anchoredPosition3D = Vector3.zero;
            canvasRectTransform.SetSiblingIndex(1);

            // Create a camera
            GameObject camera = GameObject.Instantiate(Resources.Load("Prefabs/PhotoEditor/PhotoPanelCamera")) as GameObject;
            camera.transform.SetParent(PhotoEditor.Instance.transform);
            camera.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
            camera.transform.localScale = Vector3.one;

            // Set our transform
            transform.SetParent(m_canvas.transform);

            // Add frame
            m_frame = new GameObject();
            m_frame.transform.SetParent(transform);
            m_frame.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_frame.transform.localPosition = m_framePosition;
            m_frame.name = "Frame";

            // The frame takes no pointer input, so items under it can still be dragged.
            CanvasGroup frameCanvasGroup = m_frame.AddComponent<CanvasGroup>();
            frameCanvasGroup.interactable = false;
            frameCanvasGroup.blocksRaycasts = false;
        }

        private void Update()
        {
            // SetParent appends new items as last children. Moving the frame to the end every
            // frame keeps it drawn on top of them.
            m_frame.transform.SetAsLastSibling();
        }

        void OnMouseDown()
        {
        }
        #endregion

        /// <summary>
        /// Walks backwards so removing entries does not skip any. Entries for objects already
        /// destroyed compare equal to null and are dropped. With ignoreBackground, objects named
        /// exactly "Background" are kept.
        /// </summary>
        public void Clear(bool ignoreBackground = false)
        {
            int count = m_placedObjects.Count;
            for (int i = count - 1; i >= 0; --i)
            {
                GameObject gameObject = m_placedObjects[i];
                if (gameObject == null)
                {
                    m_placedObjects.RemoveAt(i);
                    continue;
                }

                if (ignoreBackground && gameObject.name.Equals("Background"))
                {
                    continue;
                }

                m_placedObjects.Remove(gameObject);
                GameObject.Destroy(gameObject);
            }

            // Remove the frame
            Image image = m_frame.GetComponent<Image>();
            if (image != null)
            {
                image.sprite = null;
                image.SetNativeSize();
                image.enabled = false;
            }

            // Remove all filters
            // Get the worldCamera
            var canvas = MimicCanvas.Instance.GetComponent<Canvas>();
            // This is the same mimic canvas camera that AddPhotoAsset puts filters on.
            FilterUtil.RemoveFilters(canvas.worldCamera);
        }

        /// <summary>
        /// The caller's object becomes the invisible original, and the copy on the mimic canvas
        /// shows it. With showManipulator, the original is selected.
        /// </summary>
        public void AddPhotoAsset(GameObject gameObject, bool showManipulator = false)
        {
            // Reparent object
            gameObject.transform.SetParent(transform);

            // Add to our list
            m_placedObjects.Add(gameObject);


            // Also instantiate the object and set it in the mimic canvas
            GameObject mimicObject = GameObject.Instantiate(gameObject) as GameObject;
            PhotoAssetMimic photoAssetMimic = mimicObject.AddComponent<PhotoAssetMimic>();
            photoAssetMimic.GameObjectTarget = gameObject;

            // Have the mimic object override the instance of this prefab and set its transform settings
            mimicObject.transform.SetParent(MimicCanvas.Instance.transform);

            // Destroy the mimic's drop and drag components that would not be used (and actually cause some weirdness).
            GameObject.Destroy(mimicObject.GetComponent<PhotoPanelDroppable>());
            // The copy's PhotoPanelDroppable would otherwise also react to the static ReleaseDrag
            // event. Destroy takes effect at the end of the frame.
            GameObject.Destroy(mimicObject.GetComponent<DraggablePhotoAsset>());

            // Make all the graphics in the item invisible; the mimic object displays them instead.
            Image[] imageTargetComponents = gameObject.GetComponentsInChildren<Image>();
            // Alpha is zeroed only after cloning, so the mimic copy keeps the original colours.
            int componentCount = imageTargetComponents.Length;
            for (int j = 0; j < componentCount; ++j)
            {
                Image i = imageTargetComponents[j];
                i.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            }

            // The root must carry a DraggablePhotoAsset, because PhotoAsset is read from it even
            // when showManipulator is false.
            DraggablePhotoAsset firstPhotoComponent = gameObject.GetComponent<DraggablePhotoAsset>();
            if (showManipulator)
            {
                firstPhotoComponent.Select();
            }

            // Handle special cases for frames and filters
            PhotoAsset photoAsset = firstPhotoComponent.PhotoAsset;           

            // Check if this is a frame (not an overlay)
            if (photoAsset.FrameDefinitions != null && photoAsset.FrameDefinitions.Length > 0)
            {
                // Remove the overlay from our draw list
                m_placedObjects.Remove(gameObject);
                GameObject.Destroy(gameObject);
                
                // Apply frame
                Image image = m_frame.GetComponent<Image>();
                if (image == null)
                {
                    // The Image is added only when the first frame arrives, which is why Clear and
                    // the recap panel check for null.
                    image = m_frame.AddComponent<Image>();
                }

                image.enabled = true;
                // Only the first frame definition is used. A new frame replaces the previous
                // sprite.
                image.sprite = photoAsset.FrameDefinitions[0].Sprite;
                image.SetNativeSize();

                // Update last added frame
                m_lastAddedFrame = photoAsset;
            }

            // Check if this is a filter (not an overlay)
            if (photoAsset.FilterDefinitions != null && photoAsset.FilterDefinitions.Length > 0)
            {
                // Remove the overlay from our draw list
                m_placedObjects.Remove(gameObject);

                // Get the worldCamera
                var canvas = MimicCanvas.Instance.GetComponent<Canvas>();
                // Only the first filter definition is applied.
                FilterUtil.AddFilterByType(photoAsset.FilterDefinitions[0].FilterType, canvas.worldCamera);

                // Remove the actual filter object
                GameObject.Destroy(gameObject);

                // Update last added filter
                m_lastAddedFilter = photoAsset;
            }

			// Fire events
            if (PhotoAssetAdd != null)
            {
                // Raised with the asset even when its object was destroyed above.
                PhotoAssetAdd(photoAsset);
            }
        }
    }
}

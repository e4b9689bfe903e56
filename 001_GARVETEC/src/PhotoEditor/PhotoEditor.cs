/*
 * Drives the photo editor screen. At start it builds one category button per configured name, then
 * a recycle button. Selecting a category fills a scrolling grid with thumbnail buttons for that
 * category's assets. Pressing a thumbnail spawns the asset under the editor, starts dragging it
 * and attaches a drop component that places it on a panel when released. Handlers for the static
 * events of category, thumbnail and recycle buttons are attached only while enabled, and reset and
 * quick-reset both clear the first photo panel after a yes/no message box.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GARVETEC;

namespace GARVETEC.PhotoEditor
{
    public class PhotoEditor : MonoBehaviour
    {
        #region Constant Fields
        /// <summary>
        /// Applied on all three axes to every spawned asset, so a new asset appears at 70% of its
        /// prefab's size.
        /// </summary>
        private const float PhotoAssetInitialScale = 0.7f;
        #endregion

        #region Serialized Fields
        /// <summary>
        /// Parallel to m_categoryIcons: entry i names the category whose button shows icon i, so
        /// the icon array must be at least as long as this one.
        /// </summary>
        [SerializeField] private string[]					m_categoryNames;
		[SerializeField] private Sprite[]					m_categoryIcons;
		[SerializeField] private GridLayoutGroup			m_categoryGrid;
		[SerializeField] private GridLayoutGroup 			m_itemsGrid;
		[SerializeField] private PhotoPanel[] 				m_photoPanels;
		[SerializeField] private GridLayoutGroup			m_costumeItemGrid;
		[SerializeField] private ScrollRect					m_costumeItemScrollRect;
        [SerializeField] private Material                   m_defaultSpriteMaterial;
        [Header("Prefabs")]
		[SerializeField] private GameObject					m_categoryButtonPrefab;
        [SerializeField] private GameObject                 m_selectPhotoButtonPrefab;
        [SerializeField] private GameObject                 m_recycleButtonPrefab;
        #endregion

        #region Fields
        /// <summary>
        /// Button whose background currently shows the selected sprite; null until the first
        /// category is chosen.
        /// </summary>
        private PhotoEditorCategoryButtons					m_selectedCategoryButton;
		/// <summary>
		/// Thumbnail buttons currently in the grid; null before the first population and after a
		/// clear, which ClearPhotoAssetList treats as nothing to destroy.
		/// </summary>
		private List<GameObject>							m_costumeItemButtons;
        #endregion

        #region Properties
        public PhotoPanel[] PhotoPanels
        {
            get { return m_photoPanels; }
        }
        #endregion

        #region Singleton
        /// <summary>
        /// Assigned in Awake, so Instance is only valid once this object has woken; a second editor
        /// would overwrite it.
        /// </summary>
        private static PhotoEditor m_instance;
        public static PhotoEditor Instance
        {
            get { return m_instance; }
        }
        #endregion
        #region Unity Methods

        private void Awake()
        {
            // Set singleton reference
            m_instance = this;
        }

        /// <summary>
        /// InitCategories runs first, so the recycle button created afterwards ends up last in the
        /// category grid.
        /// </summary>
        private void Start()
        {
            InitCategories();

            // Instantiate recycle button
            var recycleButton = GameObject.Instantiate(m_recycleButtonPrefab) as GameObject;
            // SetParent keeps the world transform by default, so scale and position are reset
            // afterwards to sit correctly in the grid.
            recycleButton.transform.SetParent(m_categoryGrid.transform);

            recycleButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            recycleButton.transform.localPosition = Vector3.zero;

            Upsight.recordCustomEvent("ArtRoomEntered");
        }
        /// <summary>
        /// The events are static, so handlers are removed in OnDisable to keep a disabled or
        /// destroyed editor from reacting to clicks.
        /// </summary>
        private void OnEnable()
        {
            PhotoEditorCategoryButtons.Select += OnPhotoEditorCategoryButtonClick;
            PhotoAssetButton.MouseDown += OnPhotoAssetButtonClick;
            PhotoEditorRecycleButton.ClickedEvent += OnResetButtonClick;
        }

        private void OnDisable()
        {
            PhotoEditorCategoryButtons.Select -= OnPhotoEditorCategoryButtonClick;
            PhotoAssetButton.MouseDown -= OnPhotoAssetButtonClick;
            PhotoEditorRecycleButton.ClickedEvent -= OnResetButtonClick;
        }
        #endregion

        #region Event Handler Methods
        /// <summary>
        /// Handles a press on any thumbnail. The spawned object is parented to the editor at its
        /// origin, scaled down, and put straight into drag state so the same press carries on as a
        /// drag.
        /// </summary>
        private void OnPhotoAssetButtonClick(PhotoAssetButton button)
        {
            // Generate an instance of the object
            GameObject gameObject = button.PhotoAsset.InstantiatePhotoAsset();

            // Set parent and initial position
            gameObject.transform.SetParent(transform);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = new Vector3(PhotoAssetInitialScale, PhotoAssetInitialScale, PhotoAssetInitialScale);
            
            // Set the likely next action
            DraggableObject2d draggableObject2d = gameObject.GetComponent<DraggableObject2d>();
            draggableObject2d.StartDragging();

            // Add droppable component
            // On drag release this component hands the object to the PhotoPanel under the pointer.
            // If no panel is under the pointer, the component stays attached and the object is not
            // added.
            PhotoPanelDroppable photoPanelDroppable = gameObject.AddComponent<PhotoPanelDroppable>();
        }

		/// <summary>
		/// Deselects the previous button, repopulates the grid with the assets PhotoAssetManager
		/// returns for the new category, then marks the new button selected. Clicking the already
		/// selected button just rebuilds the same list.
		/// </summary>
		private void OnPhotoEditorCategoryButtonClick(PhotoEditorCategoryButtons button)
		{
			if (m_selectedCategoryButton != null)
			{
				m_selectedCategoryButton.SetSelected(false);
			}

            PopulatePhotoAssetList(PhotoAssetManager.Instance.GetPhotoAssets(button.Category));
            button.SetSelected(true);
			m_selectedCategoryButton = button;
		}
		#endregion
		#region Other Methods
		/// <summary>
		/// Builds buttons in array order and clicks only index 0 programmatically. That click
		/// reaches OnPhotoEditorCategoryButtonClick through the Select event, which works because
		/// Unity calls OnEnable, where the handler is subscribed, before Start.
		/// </summary>
		private void InitCategories()
		{
            int count = m_categoryNames.Length;
            for (int i = 0; i < count; ++i)
			{
				string category = m_categoryNames[i];

                var newButton = GameObject.Instantiate(m_categoryButtonPrefab) as GameObject;
                var editorCategoryButton = newButton.GetComponent<PhotoEditorCategoryButtons>();

				editorCategoryButton.Category = category;
                editorCategoryButton.Icon.sprite = m_categoryIcons[i];
                editorCategoryButton.Icon.SetNativeSize();

                newButton.transform.SetParent(m_categoryGrid.transform);
                newButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                newButton.transform.localPosition = Vector3.zero;

                // Initially select the first category
                if (i == 0)
                {
                    // Runs a layout pass on the canvases before the first category's list is
                    // built.
                    Canvas.ForceUpdateCanvases();
                    editorCategoryButton.OnClick();
                }
            }
		}

        /// <summary>
        /// Destroys the previous buttons and starts a new list, so the grid only ever holds the
        /// given category; an empty list leaves the grid empty. The view is then scrolled back to
        /// the top.
        /// </summary>
        public void PopulatePhotoAssetList(List<PhotoAsset> photoAssets)
        {
            ClearPhotoAssetList();

            m_costumeItemButtons = new List<GameObject>();
            int count = photoAssets.Count;
            for (int i = 0; i < count; ++i)
            {
                PhotoAsset photoAsset = photoAssets[i];
                AddPhotoAssetToItemList(photoAsset);
            }

            // The scrollbar value and the normalized position are both reset, with canvas updates
            // in between so the new content size is applied; a vertical normalized position of 1
            // is the top.
            m_costumeItemScrollRect.verticalScrollbar.value = 0.0f;
            Canvas.ForceUpdateCanvases();
            m_costumeItemScrollRect.verticalNormalizedPosition = 1.0f;
            Canvas.ForceUpdateCanvases();
        }

        public void ClearPhotoAssetList()
        {
            if (m_costumeItemButtons == null) return;

            int count = m_costumeItemButtons.Count;
            for (int i = 0; i < count; ++i)
            {
                GameObject button = m_costumeItemButtons[i];
                GameObject.Destroy(button);
            }
            // Setting the list to null, not just emptying it, is what makes PopulatePhotoAssetList
            // allocate a fresh one.
            m_costumeItemButtons = null;
        }

        /// <summary>
        /// Needs m_costumeItemButtons to exist, which PopulatePhotoAssetList ensures before its
        /// loop.
        /// </summary>
        public void AddPhotoAssetToItemList(PhotoAsset photoAsset)
        {
            GameObject costumeItemButton = photoAsset.InstantiateThumbnail(true);
            Image image = costumeItemButton.GetComponent<Image>();
            // Replaces whatever material the thumbnail came with by the configured default sprite
            // material.
            image.material = m_defaultSpriteMaterial;
            costumeItemButton.transform.SetParent(m_costumeItemGrid.transform);
            costumeItemButton.transform.localPosition = Vector3.zero;
            costumeItemButton.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_costumeItemButtons.Add(costumeItemButton);
        }
        
        public void OnBackButtonClick()
        {
            // Shows a localized quit confirmation; the third argument is the scene name handed to
            // QuitConfirmPanel.
            QuitConfirmPanel.Show(Locale.Instance.GetString("QUIT_CONFIRM_HEADING"),
                                  Locale.Instance.GetString("QUIT_CONFIRM_BODY"),
                                      "HomeScene");
        }

        public void OnSaveButtonClick()
        {
            Debug.Log("Save button clicked!");
            PanelManager.Instance.ShowPanel("PhotoEditorRecapPanel");
        }

        /// <summary>
        /// Reached through the recycle button's static event; nothing is cleared unless the user
        /// answers yes.
        /// </summary>
        public void OnResetButtonClick()
        {
            MessageBoxYesNoPanel.Show(Locale.Instance.GetString("PHOTO_EDITOR_RESET_CONFIRM_HEADING"),
                                  Locale.Instance.GetString("PHOTO_EDITOR_RESET_CONFIRM_BODY"),
                OnResetYesClick);
        }

        /// <summary>
        /// Full clear, background included, then switches back to the photo selection panel.
        /// </summary>
        private void OnResetYesClick()
        {
            ClearPanel();

            // Return to the photo select view
            PanelManager.Instance.ShowPanel("PhotoSelectPanel");
        }

        public void OnQuickResetButtonClick()
        {
            Debug.Log("OnQuickResetButtonClick()");
            MessageBoxYesNoPanel.Show(Locale.Instance.GetString("PHOTO_EDITOR_RESET_CONFIRM_HEADING"),
                                  Locale.Instance.GetString("PHOTO_EDITOR_RESET_CONFIRM_BODY"),
                OnQuickResetYesClick);
        }

        private void OnQuickResetYesClick()
        {
            // Return removes all but the background
            ClearPanel(true);
        }

        /// <summary>
        /// Only the first entry of m_photoPanels is cleared, so the array must be non-empty;
        /// ignoreBackground keeps placed objects named "Background".
        /// </summary>
        private void ClearPanel(bool ignoreBackground = false)
        {
            m_photoPanels[0].Clear(ignoreBackground);
        }

        #endregion
        #region Unity Methods
        private void Update()
        {
            // Escape opens the same quit confirmation as the back button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClick();
            }
        }
        private void FixedUpdate()
        {
            // Keep the scrollbar handle collapsed
            m_costumeItemScrollRect.verticalScrollbar.size = 0.0f;
        }

        private void LateUpdate()
        {
            // Also set in FixedUpdate; writing it here as well overwrites any size the ScrollRect
            // recalculated during the frame before rendering.
            m_costumeItemScrollRect.verticalScrollbar.size = 0.0f;
        }
        #endregion

        #region Singleton Methods
        /// <summary>
        /// Clears the instance only if it still points here, so destroying a duplicate does not
        /// null out a live editor.
        /// </summary>
        public void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }
        #endregion
    }
}

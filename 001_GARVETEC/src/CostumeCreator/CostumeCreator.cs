/*
 * Runs the avatar costume editor for the character chosen in GameTracker. Start sets that
 * character's background and builds one button per category name. It then selects the first
 * button, which fills the item grid through CostumeCategoryButton.Select. Finally it clones the
 * character's default costume definition and builds the avatar from it. Clicking an item equips it
 * on that definition and rebuilds the avatar, destroying the old one first. Done hides this object
 * and shows CostumeCreatorRecap, which builds its own avatar from CurrentCostumeDefinition.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
namespace GARVETEC.CostumeCreator {
    public class CostumeCreator : MonoBehaviour {
        [SerializeField] string[] m_categoryNames;
        [SerializeField] GridLayoutGroup m_categoryGrid;
        [SerializeField] GridLayoutGroup m_costumeItemGrid;
        [SerializeField] ScrollRect m_costumeItemScrollRect;
        [SerializeField] Image m_background;
        [SerializeField] GameObject m_categoryButtonPrefab;
        [SerializeField] Material m_defaultSpriteMaterial;
        [SerializeField] RectTransform m_avatarTransform;
        [SerializeField] Image m_sceneBackgroundImage;
        [SerializeField] CostumeCreatorRecap m_costumeCreatorRecap;
        List<GameObject> m_costumeItemButtons;
        CostumeDefinition m_currentCostumeDefinition;
        GameObject m_currentCostume;
        static CostumeCreator m_instance;
        public static CostumeCreator Instance {
            get {
                return m_instance;
            }
        }
        CharacterInfo m_characterInfo;
        public CostumeDefinition CurrentCostumeDefinition {
            get {
                return m_currentCostumeDefinition;
            }
            set {
                m_currentCostumeDefinition = value;
            }
        }

        private void Awake() {
            m_instance = this;
        }
        // Use this for initialization
        void Start() {
            m_characterInfo = CharacterManager.Instance.GetCharacterInfo(GameTracker.Instance.SelectedCharacter);
            m_background.sprite = m_characterInfo.AvatarCreatorBackground;
            m_background.SetNativeSize();
            if(m_currentCostumeDefinition == null) {
                m_currentCostumeDefinition = ScriptableObject.CreateInstance<CostumeDefinition>();
            }
            InitCategories();
            CharacterInfo characterInfo = CharacterManager.Instance.GetCharacterInfo(GameTracker.Instance.SelectedCharacter);
            // Instantiate copies the default definition asset, so later EquipCostumeItem calls
            // change the copy and not the character's shared DefaultCostume.
            CurrentCostumeDefinition = (CostumeDefinition) Instantiate(characterInfo.DefaultCostume);
            UpdateCostume();
        }

        /// <summary>
        /// Subscribed on enable, which runs before Start, so selecting the first category in
        /// InitCategories already fills the item grid.
        /// </summary>
        void OnEnable() {
            CostumeCategoryButton.Select += this.OnCostumeCategoryButtonClick;
            CostumeItemButton.Click += this.OnCostumeItemButtonClick;
        }

        void OnDisable() {
            CostumeCategoryButton.Select -= this.OnCostumeCategoryButtonClick;
            CostumeItemButton.Click -= this.OnCostumeItemButtonClick;
        }
        void InitCategories() {
            int numCategories = m_categoryNames.Length;
            for(int i = 0; i < numCategories; i++) {
                string categoryName = m_categoryNames[i];
                GameObject g = (GameObject) Instantiate(m_categoryButtonPrefab);
                CostumeCategoryButton categoryButton = g.GetComponent<CostumeCategoryButton>();
                categoryButton.Category = categoryName;
                // The label comes from a locale key built from the upper-cased category name; for
                // example, "mission" gives "CATEGORY_MISSION".
                categoryButton.CategoryText.text = Locale.Instance.GetString("CATEGORY_" + categoryName.ToUpper());
                g.transform.SetParent(m_categoryGrid.transform);
                g.transform.localScale = new Vector3(1, 1, 1);
                g.transform.localPosition = Vector3.zero;
                // Only the first button is selected. It raises Select, which loads that category's
                // items through OnCostumeCategoryButtonClick.
                if(i == 0) {
                    Canvas.ForceUpdateCanvases();
                    categoryButton.SelectCategory();
                }
            }
        }
        public void OnCostumeCategoryButtonClick(CostumeCategoryButton button) {
            // Items are looked up by the selected character and the button's category string.
            PopulateCostumeItemList(CostumeItemManager.Instance.GetCostumeItems(GameTracker.Instance.SelectedCharacter, button.Category));
        }

        /// <summary>
        /// Replaces the whole grid: old buttons are destroyed, a new list is built, and the scroll
        /// view returns to the top (1 is the top for verticalNormalizedPosition). An empty item
        /// list leaves the grid empty.
        /// </summary>
        public void PopulateCostumeItemList(List<CostumeItem> costumeItems) {
            ClearCostumeItemList();
            m_costumeItemButtons = new List<GameObject>();
            int count = costumeItems.Count;
            for(int i = 0; i < count; i++) {
                CostumeItem costumeItem = costumeItems[i];
                AddCostumeItem(costumeItem);
            }
            m_costumeItemScrollRect.verticalNormalizedPosition = 1f;
        }

        public void ClearCostumeItemList() {
            // The list is null before the first population, so clearing it then does nothing.
            if(m_costumeItemButtons == null) {
                return;
            }
            int count = m_costumeItemButtons.Count;
            for(int i = 0; i < count; i++) {
                GameObject g = m_costumeItemButtons[i];
                Destroy(g);
            }
            m_costumeItemButtons = null;
        }

        /// <summary>
        /// Adds to m_costumeItemButtons, so this relies on PopulateCostumeItemList having created
        /// that list.
        /// </summary>
        public void AddCostumeItem(CostumeItem costumeItem) {
            GameObject g = costumeItem.InstantiateThumbnail();
            Image image = g.GetComponent<Image>();
            image.material = m_defaultSpriteMaterial;
            g.transform.SetParent(m_costumeItemGrid.transform);
            g.transform.localPosition = Vector3.zero;
            g.transform.localScale = new Vector3(1, 1, 1);
            m_costumeItemButtons.Add(g);
        }

        public void OnCostumeItemButtonClick(CostumeItemButton button) {
            // The old avatar is destroyed first because UpdateCostume always creates a new one and
            // does not remove the previous one.
            if(m_currentCostume != null) {
                Destroy(m_currentCostume);
            }
            CostumeItem costumeItem = button.CostumeItem;
            if(costumeItem.Sprite != null) { //don't need to reload the costume if the costume item is just a background
                m_currentCostumeDefinition.EquipCostumeItem(costumeItem);
            }
            // A background image, when present, replaces the scene background whether or not the
            // item also has a sprite.
            if(costumeItem.BackgroundImage != null) {
                m_sceneBackgroundImage.sprite = costumeItem.BackgroundImage;
                m_sceneBackgroundImage.SetNativeSize();
            }
            UpdateCostume();
        }

        /// <summary>
        /// Builds a fresh avatar from the current definition under m_avatarTransform. Callers
        /// destroy m_currentCostume beforehand.
        /// </summary>
        private void UpdateCostume() {
            GameObject g = m_currentCostumeDefinition.InstantiateCostume();
            g.transform.SetParent(m_avatarTransform);
            g.transform.localPosition = Vector3.zero;
            g.transform.localScale = new Vector3(1, 1, 1);
            m_currentCostume = g;
        }
        public void OnDoneButtonClick() {
            // Deactivating this object runs OnDisable, which unsubscribes from category and item
            // events while the recap is shown.
            gameObject.SetActive(false);
            m_costumeCreatorRecap.gameObject.SetActive(true);
        }
        public void OnBackButtonClick() {
            QuitConfirmPanel.Show(Locale.Instance.GetString("QUIT_CONFIRM_DORMS_HEADING"), Locale.Instance.GetString("QUIT_CONFIRM_DORMS_BODY"), "AvatarCreatorCharacterSelectScene");
        }
        public void OnSaveButtonClick() {
            Debug.Log("OnSaveButtonClick()");
            StartCoroutine(SaveToCameraRoll());
        }
        /// <summary>
        /// Waiting for the end of the frame lets the capture see the fully rendered frame. The
        /// second wait comes before the camera-roll save, which gets the same file name under
        /// persistentDataPath.
        /// </summary>
        public IEnumerator SaveToCameraRoll() {
            yield return new WaitForEndOfFrame();
            ScreenshotUtils.CaptureScreenshot("screenshot.png");
            yield return new WaitForEndOfFrame();
            F84SaveToCameraRoll.SavePNGToCameraRoll(Application.persistentDataPath + "/screenshot.png");
        }
        public void OnResetButtonClick() {
            MessageBoxYesNoPanel.Show(Locale.Instance.GetString("AVATAR_CREATOR_RESET_CONFIRM_HEADING"), 
                                      Locale.Instance.GetString("AVATAR_CREATOR_RESET_CONFIRM_BODY"), 
                OnResetYesButtonClick);
        }
        /// <summary>
        /// Replaces the definition with a fresh copy of the default and rebuilds the avatar. It
        /// then restores the scene background from the default costume's "mission" item, if that
        /// item exists.
        /// </summary>
        void OnResetYesButtonClick() {
            CharacterInfo characterInfo = CharacterManager.Instance.GetCharacterInfo(GameTracker.Instance.SelectedCharacter);
            CurrentCostumeDefinition = (CostumeDefinition) Instantiate(characterInfo.DefaultCostume);
            if(m_currentCostume != null) {
                Destroy(m_currentCostume);
            }
            UpdateCostume();
            if(m_currentCostumeDefinition.GetCostumeItemByCategory("mission") != null) {
                m_sceneBackgroundImage.sprite = m_currentCostumeDefinition.GetCostumeItemByCategory("mission").BackgroundImage;
                m_sceneBackgroundImage.SetNativeSize();
            }
        }

        void Update() {
            // Escape opens the same quit confirmation as the back button.
            if(Input.GetKeyDown(KeyCode.Escape)) {
                OnBackButtonClick();
            }
        }
    }
}

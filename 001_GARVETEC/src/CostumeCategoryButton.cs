/*
 * Makes the category buttons act as a single-choice group through one static Select event. Each
 * enabled button listens to it. Selecting a button raises Select, every other listening button
 * shows its deselected sprite, and the selected one then shows its selected sprite. CostumeCreator
 * also listens to Select to load that category's items.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GARVETEC {
    public class CostumeCategoryButton : MonoBehaviour {
        [SerializeField] Text m_categoryText;
        [SerializeField] Image m_image; 
        [SerializeField] Sprite m_selectedSprite;
        [SerializeField] Sprite m_deselectedSprite;
        string m_category;
        public string Category {
            get {
                return m_category;
            }
            set {
                m_category = value;
            }
        }
        public Text CategoryText {
            get {
                return m_categoryText;
            }
        }
        public delegate void CostumeCategoryButtonSelectHandler(CostumeCategoryButton button);
        /// <summary>
        /// The event is static, so all buttons share one subscriber list. A button only takes part
        /// while it is enabled.
        /// </summary>
        public static event CostumeCategoryButtonSelectHandler Select;
        void OnEnable() {
            Select += this.OnSelect;
        }
        void OnDisable() {
            Select -= this.OnSelect;
        }
        void OnSelect(CostumeCategoryButton button) {
            if(button != this) {
                DeselectCategory();
            }
        }
        public void OnClick() {
            SelectCategory();
        }
        /// <summary>
        /// Select is raised before the sprite change, and OnSelect ignores the sender, so the
        /// sender ends up selected whatever the handler order.
        /// </summary>
        public void SelectCategory() {
            if(Select != null) {
                Select(this);
            }
            m_image.sprite = m_selectedSprite;
        }
        public void DeselectCategory(){
            m_image.sprite = m_deselectedSprite;
        }
        void Start() {
        }
        // Update is called once per frame
        void Update() {
	
        }
    }
}

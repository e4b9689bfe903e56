/*
 * One category tab in the editor. It stores its category name and icon, and OnClick raises a
 * static Select event with itself as sender. The editor handles that event by loading the category
 * and calling SetSelected to swap the background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor
{
    public class PhotoEditorCategoryButtons : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField] private Image                  m_icon;
        [SerializeField] private Image                  m_backgroundImage;
        [SerializeField] private Sprite                 m_selectedSprite;
        [SerializeField] private Sprite                 m_unselectedSprite;
        #endregion

        #region Fields
        private string                  m_category;
        #endregion

        #region Events & Delegates
        public delegate void PhotoEditorCategoryButtonSelectHandler(PhotoEditorCategoryButtons button);
        /// <summary>
        /// Static, so one handler list serves every button; the sender is passed so the subscriber
        /// knows which one fired.
        /// </summary>
        public static event PhotoEditorCategoryButtonSelectHandler Select;
        #endregion

        #region Properties
        public string Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        public Image Icon
        {
            get { return m_icon; }
            set { m_icon = value; }
        }
        #endregion

        public void OnClick()
        {
            // With no subscriber, a click does nothing.
            if (Select != null)
            {
    			Select(this);
            }
        }

        /// <summary>
        /// Only swaps the background sprite; which button is selected is tracked by the subscriber.
        /// </summary>
        public void SetSelected(bool selected)
        {
            if (selected)
            {
                m_backgroundImage.sprite = m_selectedSprite;
            }
            else
            {
                m_backgroundImage.sprite = m_unselectedSprite;
            }
        }
    }
}

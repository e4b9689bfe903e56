/*
 * Recap screen shown after editing. On enable it copies the frame sprite currently on a photo
 * panel into its own frame image. The upload button hides the buttons, captures a screenshot at
 * end of frame and saves it to the camera roll, showing an alert if saving throws.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace GARVETEC.PhotoEditor
{
    public class PhotoEditorRecapPanel : MonoBehaviour
    {
        #region Serialized Fields
        [SerializeField] private GameObject             m_buttonsRoot;
        [SerializeField] private GameObject             m_photoRoot;
        [SerializeField] private GameObject             m_frame;
        #endregion

        #region Unity Methods
        void Start()
        {

        }

        void OnEnable()
        {
            // Update the getup frame for the recap panel
            Image photoRecapFrame = m_frame.GetComponent<Image>();

            // Takes whichever PhotoPanel FindObjectOfType returns and reads its Frame's Image. The
            // frame has no Image until a frame asset has been placed, in which case the recap
            // frame sprite is cleared.
            Image panelFrameImage = FindObjectOfType<GARVETEC.PhotoEditor.PhotoPanel>().Frame.GetComponent<Image>();

            if (panelFrameImage != null)
            {
                photoRecapFrame.sprite = panelFrameImage.sprite;
            }
            else
            {
                photoRecapFrame.sprite = null;
            }
            
            // The image is hidden whenever no sprite ended up assigned, so an empty frame does not
            // draw as a plain white rectangle.
            if (photoRecapFrame.sprite == null)
            {
                photoRecapFrame.enabled = false;
            }
            else
            {
                photoRecapFrame.enabled = true;
            }
            photoRecapFrame.SetNativeSize();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButtonClick();
            }
        }
        #endregion

        #region Event Handler Methods
        /// <summary>
        /// Buttons are hidden first so they are absent from the screenshot; the coroutine turns
        /// them back on after saving.
        /// </summary>
        public void OnUploadButtonClick()
        {
            // Save the photo
            m_buttonsRoot.SetActive(false);
            StartCoroutine(SaveToCameraRoll());
        }

        private IEnumerator SaveToCameraRoll()
        {
            // Waits for end of frame so the hidden buttons are no longer drawn at capture time; a
            // second wait comes before the file path is passed on.
            yield return new WaitForEndOfFrame();
            ScreenshotUtils.CaptureScreenshot("screenshot.png");
            yield return new WaitForEndOfFrame();

                    
            try
            {
                // The path joins persistentDataPath with the file name given to CaptureScreenshot;
                // any exception is reported to the user and the coroutine continues.
                F84SaveToCameraRoll.SavePNGToCameraRoll(Application.persistentDataPath + "/screenshot.png");
            }
            catch
            {
                F84AlertView.Show("Failed to Save Photo", "There was an issue trying to save your photo. Make sure the Storage permission is enabled.",
                    string.Empty, "Dismiss");
            }
                    
            // Restored whether or not saving threw, since the catch swallows the exception.
            m_buttonsRoot.SetActive(true);

            Upsight.recordCustomEvent("ArtRoomSaveToCameraRoll");
        }

        /// <summary>
        /// Escape and the back button both just hide this panel through PanelManager.
        /// </summary>
        public void OnBackButtonClick()
        {
            PanelManager.Instance.HidePanel(gameObject);
        }

        #endregion
    }
}

/*
 * Lets the player set a photo editor background from the camera or the photo library. Native
 * capture and picker components report a file path through static events, subscribed only while
 * this panel is enabled. A coroutine loads that path with WWW and turns the image into a sprite
 * inside a new PhotoAsset. The asset is added to the editor's first photo panel, scaled to cover a
 * fixed box, and this panel hides. Taking a photo asks a yes/no question until the player has
 * accepted once in this instance's lifetime; Escape and the back button defer to the photo editor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GARVETEC.PhotoEditor
{
	public class PhotoSelectPanel : MonoBehaviour
	{
		[SerializeField] private GameObject m_backButton;

		private static PhotoSelectPanel m_instance;

		private WebCamTexture m_webCamTexture;

		/// <summary>
		/// This flag lives on the instance and isn't saved, so a newly created panel asks again.
		/// </summary>
		private bool m_acceptedCameraPermission;

		public static PhotoSelectPanel Instance { get { return m_instance; } }

		void Awake()
		{
			m_instance = this;
		}

		void OnEnable()
		{
			F84CameraActivityManager.OnCaptureImageSucceedEvent += this.HandleOnCaptureImageSucceedEvent;
			F84ImagePicker.OnImagePickSucceedEvent += this.HandleOnImagePickSucceedEvent;

			F84AlertView.OnAlertViewYes = this.OnCameraPermissionYesClick;
			F84AlertView.OnAlertViewNo += this.OnCameraPermissionNoClick;
		}

		void OnDisable()
		{
			F84CameraActivityManager.OnCaptureImageSucceedEvent -= this.HandleOnCaptureImageSucceedEvent;
			F84ImagePicker.OnImagePickSucceedEvent -= this.HandleOnImagePickSucceedEvent;

			F84AlertView.OnAlertViewYes -= this.OnCameraPermissionYesClick;
			F84AlertView.OnAlertViewNo -= this.OnCameraPermissionNoClick;
		}

		public void OnCloseClick()
		{
			PanelManager.Instance.HidePanel(gameObject);
			HideBackButton();
		}

		public void OnTakePhotoButtonClick()
		{
			// Once accepted, later taps skip the dialog and go straight to capture. Declining
			// passes no callback, so nothing happens.
			if(!m_acceptedCameraPermission)
			{
				MessageBoxYesNoPanel.Show(Locale.Instance.GetString("CAMERA_PERMISSION_DIALOG_HEADING"), Locale.Instance.GetString("CAMERA_PERMISSION_DIALOG_BODY"), OnCameraPermissionYesClick, null);
			}
			else
			{
				OnCameraPermissionYesClick();
			}
		
			// The custom event is recorded on every tap, whether or not the dialog is shown or
			// accepted.
			Upsight.recordCustomEvent("ArtRoomTakePhotoSelected");
		}
		
		void HandleOnCaptureImageSucceedEvent (string filePath)
		{
			// The camera and the picker both feed the same loader, so images from either source
			// follow one path.
			StartCoroutine(LoadImageFromPath(filePath));
		}
		
		void HandleOnImagePickSucceedEvent (string filePath)
		{
			StartCoroutine(LoadImageFromPath(filePath));
		}

		IEnumerator LoadImageFromPath(string path)
		{
			// WWW loads the path the native component reported, and yielding it waits until the
			// load completes.
			WWW www = new WWW(path);
			yield return www;
		
			// A null or empty error means success. On failure the panel stays open and only logs.
			if(string.IsNullOrEmpty(www.error))
				OnTextureLoadSuccess(www.texture);
			else
				OnTextureLoadFail(string.Empty);

			// Disposing releases the request after its texture has been handed to
			// OnTextureLoadSuccess.
			www.Dispose();
		}

		void OnCameraPermissionYesClick()
		{
			Debug.Log("OnCameraPermissionYesClick");
			// The flag is set before capture, so the question isn't asked again even if the
			// capture doesn't finish.
			m_acceptedCameraPermission = true;
			F84CameraActivityManager.Instance.CaptureImage();
		}

		void OnCameraPermissionNoClick()
		{
			Debug.Log("OnCameraPermissionNoClick");
		}

		IEnumerator OnTakePhotoButtonDelay()
		{
			yield return new WaitForSeconds(1f);
			Texture2D photo = new Texture2D(m_webCamTexture.width, m_webCamTexture.height, TextureFormat.ARGB32, false);
			Debug.Log(m_webCamTexture.width + ", " + m_webCamTexture.height);
			photo.SetPixels(m_webCamTexture.GetPixels());
			photo.Apply();

			TextureScale.Bilinear(photo, 1536, 1080);
			
			Sprite sprite = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(0f, 0f));

			PhotoAsset photoAsset = (PhotoAsset)ScriptableObject.CreateInstance(typeof(PhotoAsset));
			BackgroundDefinition backgroundDefinition = new BackgroundDefinition();
			backgroundDefinition.Sprite = sprite;

			photoAsset.BackgroundDefinitions = new BackgroundDefinition[1];
			photoAsset.BackgroundDefinitions[0] = backgroundDefinition;

			GameObject newGameObject = photoAsset.InstantiatePhotoAsset();
			newGameObject.name = "Background";
			PhotoEditor.Instance.PhotoPanels[0].AddPhotoAsset(newGameObject, true);
			newGameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			newGameObject.transform.localPosition = Vector3.zero;

			ScaleGizmo scaleGizmo = newGameObject.GetComponentInChildren<ScaleGizmo>();
			scaleGizmo.MinScale = 1f;
			scaleGizmo.MaxScale = 2f;

			PanelManager.Instance.HidePanel(gameObject);
			HideBackButton();
			m_webCamTexture.Stop();
		}

		public void OnCameraRollButtonClick()
		{
			Debug.Log("OnCameraRollButtonClick()");
			F84ImagePicker.Instance.PickImage();

			Upsight.recordCustomEvent("ArtRoomCameraRollSelected");
		}



		private void OnImagePickerChoseImage (string value)
		{
			Debug.Log("Chose Filename: "+value);
		}

		private void OnTextureLoadSuccess(Texture2D texture2d)
		{
			Debug.Log("OnTextureLoadSuccess()");
			// The pivot is the sprite's bottom-left corner.
			Sprite sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0f, 0f));

			PhotoAsset photoAsset = (PhotoAsset)ScriptableObject.CreateInstance(typeof(PhotoAsset));



			// Covers a 604x687 box with one factor for both axes, the larger of the two fits.
			// Portrait 1000x2000: width fits, 0.604, height 1208. Landscape 2000x1000: height
			// fits, 0.687, width 1374. Near-square 1000x1100: height fits, 0.6245, width 624.5.
			float width = texture2d.width;
			float height = texture2d.height;

			float scaleWidth = 604.0f;
			float scaleHeight = 687.0f;

			float scale = scaleWidth / width;
			float scaleY = scaleHeight / height;

			if(scale > scaleY)
			{
				scaleY = scale;
			}
			else
			{
				scale = scaleY;
			}

			BackgroundDefinition backgroundDefinition = new BackgroundDefinition();
			backgroundDefinition.Sprite = sprite;

			photoAsset.BackgroundDefinitions = new BackgroundDefinition[1];
			photoAsset.BackgroundDefinitions[0] = backgroundDefinition;

			GameObject newGameObject = photoAsset.InstantiatePhotoAsset();
			// Scale and position are set after AddPhotoAsset, so they replace whatever values it
			// leaves on the object.
			PhotoEditor.Instance.PhotoPanels[0].AddPhotoAsset(newGameObject, true);
			// After the branch, scale and scaleY are equal, so the photo keeps its aspect ratio.
			newGameObject.transform.localScale = new Vector3(scale, scaleY, 1f);
			newGameObject.transform.localPosition = Vector3.zero;
			newGameObject.name = "Background";

			Debug.Log("SCALE: "+scale);

			ScaleGizmo scaleGizmo = newGameObject.GetComponentInChildren<ScaleGizmo>();
			// The gizmo's range starts at the cover factor, so the player can enlarge the photo by
			// up to one more unit but can't shrink it below covering the box. For a factor of
			// 0.604 the range is 0.604 to 1.604.
			scaleGizmo.MinScale = scale;
			scaleGizmo.MaxScale = scale + 1f;

			PanelManager.Instance.HidePanel(gameObject);
			HideBackButton();
		}

		void Update()
		{
			// Escape hands off to the photo editor's back handling rather than closing this panel.
			if(Input.GetKeyDown(KeyCode.Escape))
				OnBackButtonClick();
		}

		private void OnTextureLoadFail(string value)
		{
			Debug.Log("OnTextureLoadFail()");
		}

		public void OnHeroSelectClick()
		{
			PanelManager.Instance.ShowPanel("HeroPhotoSelectPanel");
		}

		public void OnBackButtonClick()
		{
			PhotoEditor.Instance.OnBackButtonClick();
		}

		public void ShowBackButton()
		{
			m_backButton.SetActive(true);
		}

		public void HideBackButton()
		{
			// Both the close button and a successful load call this, so the back button is hidden
			// whenever the panel closes either way.
			m_backButton.SetActive(false);
		}
		
		public void OnDestroy()
		{
			if(m_instance == this)
				m_instance = null;
		}
	}
}

/*
 * Shows the options menu: buttons to go to other scenes, open the legal pages, or close. Each
 * scene button asks a yes/no question first; yes hides this panel and starts a scene transition,
 * and no passes no callback. Static Show and Close events let other code, such as the minigame
 * HUD, pause and resume around the menu. The legal pages go through an age gate and then open a
 * native web view, on Android only.
 */
using UnityEngine;

namespace GARVETEC
{
	public class OptionsPanel : MonoBehaviour
	{
		public delegate void ShowHandler();
		/// <summary>
		/// This is raised from OnEnable, so it fires every time the panel is activated, including
		/// through the panel manager.
		/// </summary>
		public static event ShowHandler Show;
		
		public delegate void CloseHandler();
		/// <summary>
		/// This is raised after the hide request in OnCloseClick, and the minigame HUD resumes its
		/// game on it.
		/// </summary>
		public static event CloseHandler Close;
		
		void Start()
		{
		}
		
		void Update()
		{
			// Escape takes the same path as the close button, hiding the panel and raising Close.
			if(Input.GetKeyDown(KeyCode.Escape))
				OnCloseClick();
		}
		
		void OnEnable()
		{
			if(Show != null)
				Show();
		}
		
		public void OnHeroesClick()
		{
			MessageBoxYesNoPanel.Show(Locale.Instance.GetString("NAVIGATION_CONFIRM_HEROES_HEADING"), Locale.Instance.GetString("NAVIGATION_CONFIRM_HEROES_BODY"), delegate
			{
					PanelManager.Instance.HidePanel(gameObject);
					HeroTransitionCanvas.Instance.TransitionToScene("StudentCenterScene", true);
			},
			null);
		}
		
		public void OnGamesClick()
		{
			MessageBoxYesNoPanel.Show(Locale.Instance.GetString("NAVIGATION_CONFIRM_GAMES_HEADING"), Locale.Instance.GetString("NAVIGATION_CONFIRM_GAMES_BODY"), delegate
			{
					PanelManager.Instance.HidePanel(gameObject);
					HeroTransitionCanvas.Instance.TransitionToScene("ActivityCenterScene", true);
			},
			null);
		}
		
		public void OnMoviesClick()
		{
			// In the home scene the theatre panel opens directly, with no confirmation or
			// transition. Elsewhere, the transition to the home scene is given "TheatrePanel" as
			// an extra argument.
			if(Application.loadedLevelName == "HomeScene")
			{
				PanelManager.Instance.HidePanel(gameObject);
				PanelManager.Instance.ShowPanel("TheatrePanel");
				return;
			}
			
			MessageBoxYesNoPanel.Show(Locale.Instance.GetString("NAVIGATION_CONFIRM_MOVIES_HEADING"), Locale.Instance.GetString("NAVIGATION_CONFIRM_MOVIES_BODY"), delegate
			{
					PanelManager.Instance.HidePanel(gameObject);
					HeroTransitionCanvas.Instance.TransitionToScene("HomeScene", false, "TheatrePanel");
			},
			null);
		}
		
		public void OnArtRoomClick()
		{
			MessageBoxYesNoPanel.Show(Locale.Instance.GetString("NAVIGATION_CONFIRM_ART_ROOM_HEADING"), Locale.Instance.GetString("NAVIGATION_CONFIRM_ART_ROOM_BODY"), delegate
			{
					PanelManager.Instance.HidePanel(gameObject);
					HeroTransitionCanvas.Instance.TransitionToScene("PhotoEditorScene", true);
			},
			null);
		}
		
		public void OnDormsClick()
		{
			MessageBoxYesNoPanel.Show(Locale.Instance.GetString("NAVIGATION_CONFIRM_DORMS_HEADING"), Locale.Instance.GetString("NAVIGATION_CONFIRM_DORMS_BODY"), delegate
			{
					PanelManager.Instance.HidePanel(gameObject);
					HeroTransitionCanvas.Instance.TransitionToScene("AvatarCreatorCharacterSelectScene", true);
			},
			null);
		}
		
		public void OnTermsOfUseClick()
		{
			// No callback is passed for the case where the gate isn't passed.
			AgeGatePanel.Show(OnTermsOfUseAgeGateSuccess, null);
		}
		
		public void OnTermsOfUseAgeGateSuccess()
		{
			string url = "file:///android_asset/eula-google.html";
			ShowWebViewUrl(url);
		}
		
		public void OnPrivacyPolicyClick()
		{
			AgeGatePanel.Show(OnPrivacyPolicyAgeGateSuccess, null);
		}
		
		public void OnPrivacyPolicyAgeGateSuccess()
		{
			string url = "file:///android_asset/privacy.html";
			ShowWebViewUrl(url);
		}
		
		private void ShowWebViewUrl(string url)
		{
			// On other platforms this does nothing, so the legal links have no effect outside
			// Android.
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJavaClass webActivity = new AndroidJavaClass("com.f84games.F84WebActivity");
				webActivity.CallStatic("Show", url);
			}
		}
		
		public void OnCloseClick()
		{
			PanelManager.Instance.HidePanel(gameObject);
			// A static event with no subscribers is null, so it is checked before it is raised.
			if(Close != null)
				Close();
		}
	}
}

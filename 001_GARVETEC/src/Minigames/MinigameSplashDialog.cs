using UnityEngine;

namespace GARVETEC.Minigames {
	/// <summary>
	/// The splash shown before a minigame (MinigameSplashDialog and BatgirlMinigameSplashDialog
	/// panels). Continue hides it and raises Close.
	/// </summary>
	public class MinigameSplashDialog : MonoBehaviour {

		public delegate void CloseHandler ();
		public static event CloseHandler Close;

		public void OnContinueClick () {
			PanelManager.Instance.HidePanel(gameObject);

			if (Close != null) {
				Close();
			}
		}
	}
}

using UnityEngine;

namespace GARVETEC.Minigames {
	/// <summary>
	/// A minigame's tutorial panel. Continue hides it and raises Close.
	/// </summary>
	public class TutorialPanel : MonoBehaviour {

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

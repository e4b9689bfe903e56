/*
 * Starts looping menu music and logs an analytics event when the minigame picker opens. The Escape
 * key and the back button both lead to a quit confirmation that returns to HomeScene.
 */
using UnityEngine;

namespace GARVETEC
{
	public class ActivityCenterPanel : MonoBehaviour 
	{
		private void Start () 
		{
			AudioManager.Instance.PlayMusic("music_get_your_cape_on", 1f, true);

			Upsight.recordCustomEvent("MinigameSelectEntered");
		}
		
		private void Update () 
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				OnBackButtonClick();
			}
		}

		public void OnBackButtonClick()
		{
			QuitConfirmPanel.Show(Locale.Instance.GetString("QUIT_CONFIRM_HEADING"), Locale.Instance.GetString("QUIT_CONFIRM_BODY"), "HomeScene");
		}
	}
}

/*
 * Sends the dorms screen's Escape key and back button to a quit confirmation that leads back to
 * HomeScene.
 */
using UnityEngine;

namespace GARVETEC
{
	public class DormsPanel : MonoBehaviour 
	{
		public DormsPanel()
		{
			
		}
		
		private void Start () 
		{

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

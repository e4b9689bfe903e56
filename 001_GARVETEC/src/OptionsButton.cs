/*
 * On click, shows the panel named "OptionsPanel" through the panel manager.
 */
using UnityEngine;

namespace GARVETEC
{
	public class OptionsButton : MonoBehaviour
	{	
		void Start()
		{
		}

		void Update()
		{
		}

		public void OnClick()
		{
			PanelManager.Instance.ShowPanel("OptionsPanel");
		}
	}
}

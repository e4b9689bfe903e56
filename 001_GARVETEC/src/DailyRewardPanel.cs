/*
 * Shows how many tokens were awarded, as text such as X5 for five. On OK or Escape it runs the
 * optional callback, hides itself and opens the campus tutorial panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class DailyRewardPanel : MonoBehaviour 
	{	
		[SerializeField]
		private Text m_numberText;
		public Text NumberText
		{
			get { return m_numberText; }
		}

		private System.Action m_onOkClick;
		public System.Action OnOkClick
		{
			set { m_onOkClick = value; }
			get { return m_onOkClick; }
		}

		private void Start () 
		{
		}
		
		private void Update () 
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				OnOkButtonClick();
			}
		}
		
		public static void Show(int numTokens, System.Action onOk = null)
		{
			GameObject go = PanelManager.Instance.ShowPanel("DailyRewardPanel");
			// If the panel manager returns no object, nothing is shown and onOk is never called.
			if(go == null)
			{
				return;
			}

			DailyRewardPanel panel = go.GetComponent<DailyRewardPanel>();
			panel.OnOkClick = onOk;
			panel.NumberText.text = "X" + numTokens.ToString();
		}

		public void OnOkButtonClick()
		{
			if(m_onOkClick != null)
			{
				m_onOkClick();
			}
			// Cleared after it runs, so a repeated press does not invoke the callback a second
			// time.
			m_onOkClick = null;

			PanelManager.Instance.HidePanel(this.gameObject);
			PanelManager.Instance.ShowPanel("CampusTutorial");
		}
	}
}

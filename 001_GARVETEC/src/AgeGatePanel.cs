/*
 * Guards an action behind a spoken-number check. Each time the panel is enabled it rolls three
 * random digits, shows them as localized words, and collects keypad presses until Okay compares
 * the input with the rolled digits. Callers open it through Show, which assigns the success and
 * failure callbacks after the panel is shown. A match runs the success callback and hides the
 * panel, while Cancel or Escape runs the failure callback and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class AgeGatePanel : MonoBehaviour 
	{	
		/// <summary>
		/// Length of the rolled code; the input must be exactly this many digits to match.
		/// </summary>
		private const int NumNumbersToEnter = 3;
		/// <summary>
		/// Input is capped at this many characters, so up to three extra digits can be typed, but
		/// the check then fails until they are erased.
		/// </summary>
		private const int MaxStringLength = 6;
		private string m_enteredNumbers = string.Empty;
		private string m_numbersToEnter = string.Empty;
		[SerializeField]
		private Text m_enteredNumbersText;
		[SerializeField]
		private Text m_numbersToEnterText;
		private System.Action m_onSuccess;

		private System.Action m_onFailure;

		public System.Action OnSuccess
		{
			get { return m_onSuccess; }
			set { m_onSuccess = value; }
		}
		
		public System.Action OnFailure
		{
			get { return m_onFailure; }
			set { m_onFailure = value; }
		}

		private void Start () 
		{
		}

		private void OnEnable()
		{
			m_enteredNumbers = string.Empty;
			RollNumbersToEnter();
			UpdateEnteredNumbersText();
		}
		
		private void Update () 
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				OnCancelClick();
			}
		}

		private void RollNumbersToEnter()
		{
			m_numbersToEnter = string.Empty;
			for(int i = 0; i < NumNumbersToEnter; ++i)
			{
				// Random.Range with int arguments excludes the upper bound, so each digit is 0 to
				// 9.
				m_numbersToEnter = m_numbersToEnter + Random.Range(0, 10).ToString();
			}
			m_numbersToEnterText.text = string.Empty;
			for(int i = 0; i < NumNumbersToEnter; ++i)
			{
				// Each digit maps to a localized key; for example, code 407 shows the strings for
				// NUMBER_4, NUMBER_0 and NUMBER_7, separated by commas.
				string number = Locale.Instance.GetString("NUMBER_" + m_numbersToEnter.Substring(i, 1));
				if(i > 0)
				{
					number = ", " + number;
				}
				m_numbersToEnterText.text = m_numbersToEnterText.text + number;
			}
		}

		public void OnButton1Click()
		{
			m_enteredNumbers = m_enteredNumbers + "1";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton2Click()
		{
			m_enteredNumbers = m_enteredNumbers + "2";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton3Click()
		{
			m_enteredNumbers = m_enteredNumbers + "3";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton4Click()
		{
			m_enteredNumbers = m_enteredNumbers + "4";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton5Click()
		{
			m_enteredNumbers = m_enteredNumbers + "5";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton6Click()
		{
			m_enteredNumbers = m_enteredNumbers + "6";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton7Click()
		{
			m_enteredNumbers = m_enteredNumbers + "7";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton8Click()
		{
			m_enteredNumbers = m_enteredNumbers + "8";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton9Click()
		{
			m_enteredNumbers = m_enteredNumbers + "9";
			UpdateEnteredNumbersText();
		}
		
		public void OnButton0Click()
		{
			m_enteredNumbers = m_enteredNumbers + "0";
			UpdateEnteredNumbersText();
		}
		
		public void OnOkayClick()
		{
			// A wrong code only logs, and the panel stays open with the typed digits intact.
			if(m_enteredNumbers != m_numbersToEnter)
			{
				Debug.Log("Code incorrect.");
				return;
			}
			
			if(OnSuccess != null)
			{
				OnSuccess();
			}
			
			PanelManager.Instance.HidePanel("AgeGatePanel");
		}
		
		public void OnCancelClick()
		{
			if(OnFailure != null)
			{
				OnFailure();
			}
			
			PanelManager.Instance.HidePanel("AgeGatePanel");
		}

		private void UpdateEnteredNumbersText()
		{
			// Trims any overflow from the digit just appended before it is displayed.
			if(m_enteredNumbers.Length > MaxStringLength)
			{
				m_enteredNumbers = m_enteredNumbers.Substring(0, MaxStringLength);
			}

			m_enteredNumbersText.text = m_enteredNumbers;
		}

		public void OnBackspaceButtonClick()
		{
			if(m_enteredNumbers.Length == 0)
			{
				return;
			}

			m_enteredNumbers = m_enteredNumbers.Substring(0, m_enteredNumbers.Length - 1);
			UpdateEnteredNumbersText();
		}

		public static AgeGatePanel Show(System.Action OnSuccess, System.Action OnFailure = null)
		{
			AgeGatePanel panel = PanelManager.Instance.ShowPanel("AgeGatePanel").GetComponent<AgeGatePanel>();
			panel.OnSuccess = OnSuccess;
			panel.OnFailure = OnFailure;
			return panel;
		}
	}
}

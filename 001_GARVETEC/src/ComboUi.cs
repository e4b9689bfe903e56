/*
 * Shows a combo count as an "x" followed by the number, such as x3, and returns its object to the
 * pool once its animation ends.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class ComboUi : MonoBehaviour
	{
		[SerializeField] private Text m_comboNumberText;

		public void UpdateComboNumber(int value)
		{
			m_comboNumberText.text = "x" + value.ToString();
		}

		public void OnAnimationComplete()
		{
			PoolManager.Instance.ReturnToPool(gameObject);
		}
	}
}

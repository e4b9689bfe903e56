/*
 * Shows a "+N" value and, when OnAnimationComplete is called, hands its object back to the pool
 * rather than destroying it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC {
	public class ScoreUi : MonoBehaviour {
		[SerializeField]
		private Text m_scoreNumberText;

		public void UpdateComboNumber (int value) {
			m_scoreNumberText.text = "+" + value.ToString();
		}

		public void OnAnimationComplete () {
			PoolManager.Instance.ReturnToPool(gameObject);
		}
	}
}

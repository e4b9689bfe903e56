/*
 * Runs the hint button. A click while the minigame is started and no cooldown remains solves a
 * random unplaced piece, disables the button and starts a 15-second cooldown. Update counts the
 * cooldown down only while the game is not paused, shrinks the button mask in proportion, and
 * re-enables the button at zero.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.Minigames.Batgirl
{
	public class BatgirlUi : MonoBehaviour
	{
		[SerializeField] private Button m_hintButton;
		[SerializeField] private RectTransform m_hintButtonMaskTransform;

		private float m_cooldownLeft;
		private const float CooldownDuration = 15f;

		private float m_maskHeight;

		private void Start ()
		{
			// The mask's full height is read once and used as the 100 percent size.
			m_maskHeight = m_hintButtonMaskTransform.rect.height;
		}

		private void Update ()
		{
			if (!Minigame.Instance.Paused)
			{
				if (m_cooldownLeft > 0f)
				{
					m_cooldownLeft -= Time.deltaTime;
					if (m_cooldownLeft <= 0f)
					{
						m_cooldownLeft = 0f;
						m_hintButton.interactable = true;
					}
				}

				// For example, 7.5 seconds left gives 0.5, so the mask is half its height.
				var percent = m_cooldownLeft / CooldownDuration;
				m_hintButtonMaskTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_maskHeight * percent);
			}
		}

		public void OnHintClick()
		{
			if (m_cooldownLeft > 0f || !Minigame.Instance.MinigameStarted)
				return;

			BatgirlMinigame.Instance.SolveRandomPuzzlePiece();

			m_hintButton.interactable = false;
			m_cooldownLeft = CooldownDuration;
		}
	}
}

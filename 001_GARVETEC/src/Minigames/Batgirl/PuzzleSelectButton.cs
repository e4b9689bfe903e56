/*
 * A level button for one puzzle, locked while its level number is above the Batgirl LevelsUnlocked
 * count. With LevelsUnlocked at 2, levels 1 and 2 are open and level 3 is locked. The lock state
 * is read only in Start.
 */
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC.Minigames.Batgirl
{
	public class PuzzleSelectButton : MonoBehaviour
	{
		[SerializeField] private PuzzleDefinition m_puzzleDefinition;
		[SerializeField] private Image m_puzzleImage;
		[SerializeField] private GameObject m_lock;
		[SerializeField] private GameObject m_playButton;

		[SerializeField] private int m_levelNumber = 1;

		public bool Locked
		{
			get { return m_levelNumber > GameTracker.Instance.GetMinigameStats(MinigameType.Batgirl).LevelsUnlocked; }
		}

		private void Start ()
		{
			m_puzzleImage.sprite = m_puzzleDefinition.Image;

			m_lock.SetActive(Locked);
			m_playButton.SetActive(!Locked);

			var button = GetComponent<Button>();
			button.interactable = !Locked;
		}

		private void Update ()
		{

		}

		public void OnClick()
		{
			var minigameSplashDialog = FindObjectOfType<MinigameSplashDialog>();
			// The puzzle definition is assigned before the dialog's continue action runs, so that
			// action already sees it. CurrentLevel is assigned afterwards.
			BatgirlMinigame.Instance.PuzzleDefinition = m_puzzleDefinition;
			minigameSplashDialog.OnContinueClick();

			BatgirlMinigame.Instance.CurrentLevel = m_levelNumber;
		}
	}
}

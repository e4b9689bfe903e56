/*
 * Sets up one character's tile in the minigame picker and handles a tap on it. Start and OnClick
 * look up the same CharacterInfo, so the play and lock visuals always match what a tap does: it
 * either enters the minigame or shows the unavailable message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class ActivityCenterButton : MonoBehaviour 
	{
		[SerializeField]
		private Character m_character;
		[SerializeField]
		private Text m_name = null;
		[SerializeField]
		private GameObject m_playButton = null;
		[SerializeField]
		private GameObject m_locked = null;

		private void Start () 
		{
			CharacterInfo cInfo = CharacterManager.Instance.GetCharacterInfo(m_character);
			if(m_name != null)
			{
				m_name.text = cInfo.CharacterName;
			}

			// Exactly one of the lock overlay and the play button ends up active, and either
			// reference may be left unassigned.
			if(cInfo.MinigameAvailable)
			{
				if(m_locked != null)
				{
					m_locked.SetActive(false);
				}
				if(m_playButton != null)
				{
					m_playButton.SetActive(true);
				}
			}
			else
			{
				if(m_locked != null)
				{
					m_locked.SetActive(true);
				}
				if(m_playButton != null)
				{
					m_playButton.SetActive(false);
				}
			}
		}
		
		private void Update ()
		{
		
		}

		public void OnClick()
		{
			// Stored before the availability check, so the selection changes even when the
			// minigame is locked.
			GameTracker.Instance.SelectedCharacter = m_character;

			CharacterInfo cInfo = CharacterManager.Instance.GetCharacterInfo(m_character);
			if(cInfo.MinigameAvailable)
			{
				HeroTransitionCanvas.Instance.TransitionToScene(cInfo.MinigameSceneName, m_character, true);
				Upsight.recordCustomEvent("MinigameEntered: " + m_character.ToString());
			}
			else
			{
				MessageBoxOkPanel.Show(Locale.Instance.GetString("MINIGAME_UNAVAILABLE_HEADING"), Locale.Instance.GetString("MINIGAME_UNAVAILABLE"));
				Debug.Log("This character's Minigame is unavailable");
			}
		}
	}
}

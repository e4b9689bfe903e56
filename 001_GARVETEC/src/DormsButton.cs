/*
 * Labels a dorm tile with its character's name. When tapped, it records that character as selected
 * and transitions to the avatar creator scene for that character.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class DormsButton : MonoBehaviour 
	{	
		[SerializeField]
		private Character m_character;

		[SerializeField]
		private Text m_nameText;

		public DormsButton()
		{
			
		}

		private void Start () 
		{
			CharacterInfo info = CharacterManager.Instance.GetCharacterInfo(m_character);

			if(m_nameText != null)
			{
				m_nameText.text = info.CharacterName;
			}
		}
		
		private void Update ()
		{
		
		}

		public void OnClick()
		{
			GameTracker.Instance.SelectedCharacter = m_character;
			
			GotoAvatarCreator();
		}
		
		public void GotoAvatarCreator()
		{
			HeroTransitionCanvas.Instance.TransitionToScene("AvatarCreatorScene", m_character, false);
		}
	}
}

/*
 * Fills a character bio dialog from CharacterInfo and switches its text between bio entries.
 * SetCharacter sets the artwork, the particles, the name, the traits and the three info button
 * icons, then shows entry 0. The three info buttons select entries 1 to 3, and tapping the
 * selected one returns to entry 0. Awake must run before SetCharacter, because it builds the
 * button array that both methods index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class CharacterInfoDialog : MonoBehaviour 
	{	
		[SerializeField]
		private Image m_plateBackgroundImage;
		
		[SerializeField]
		private Image m_characterImage;
		
		[SerializeField]
		private Image m_characterBackgroundImage;
		
		[SerializeField]
		private Image m_characterIcon;
		
		[SerializeField]
		private Text m_headerText;

		[SerializeField]
		private Text m_subheaderText;
		
		[SerializeField]
		private Text m_descriptionText;
		
		[SerializeField]
		private Text m_traitsText;
		
		[SerializeField]
		private Button m_infoButton1;
		
		[SerializeField]
		private Button m_infoButton2;
		
		[SerializeField]
		private Button m_infoButton3;
		
		[SerializeField]
		private Sprite m_infoButtonSelectedSprite;
		
		[SerializeField]
		private Sprite m_infoButtonUnselectedSprite;

		private CharacterParticles m_characterParticles;
		private Character m_character;
		
		private Button[] m_infoButtons;
		/// <summary>
		/// The last entry shown; it is -1 before any entry is shown, and both 0 and -1 mean no
		/// button is highlighted.
		/// </summary>
		private int m_prevInfoIndex = -1;
		
		public void Awake()
		{
			m_infoButtons = new Button[] { m_infoButton1, m_infoButton2, m_infoButton3 };
		}

		public void SetCharacter(Character character)
		{
			m_character = character;

			CharacterInfo info = CharacterManager.Instance.GetCharacterInfo(m_character);

			// A null sprite leaves the image showing whatever it had before.
			if(info.CharacterBioPlateSprite != null)
			{
				m_plateBackgroundImage.sprite = info.CharacterBioPlateSprite;
				m_plateBackgroundImage.SetNativeSize();
			}

			if(info.CharacterBioSprite != null)
			{
				m_characterImage.sprite = info.CharacterBioSprite;
				m_characterImage.SetNativeSize();
			}

			if(info.CharacterBioBackgroundSprite != null)
			{
				m_characterBackgroundImage.sprite = info.CharacterBioBackgroundSprite;
				m_characterBackgroundImage.SetNativeSize();
			}

			// The tagged particles object is looked up once and kept for later calls.
			if(m_characterParticles == null)
			{
				GameObject go = GameObject.FindGameObjectWithTag("CharacterParticles");
				m_characterParticles = go.GetComponent<CharacterParticles>();
			}
			m_characterParticles.SetCharacter(character);

			m_headerText.text = Locale.Instance.GetString(info.CharacterNameId).ToUpper();
			m_traitsText.text = Locale.Instance.GetString(info.TraitsStringId).ToUpper();

			SetInfoIndex(0);

			for(int infoIndex = 0; infoIndex < m_infoButtons.Length; ++infoIndex)
			{
				Image buttonIcon = m_infoButtons[infoIndex].transform.FindChild("Icon").GetComponent<Image>();
				// Button slot i shows the icon of bio entry i + 1, so BioInfo needs at least four
				// entries.
				buttonIcon.sprite = info.BioInfo[infoIndex + 1].ButtonIcon;
				buttonIcon.SetNativeSize();
			}
		}
		
		public void SetInfoIndex(int index = 0)
		{
			CharacterInfo info = CharacterManager.Instance.GetCharacterInfo(m_character);

			// Entry n belongs to button n - 1, so the old button is reset before the new one is
			// highlighted. For example, going from entry 2 to entry 3 unselects button index 1 and
			// selects button index 2.
			if(m_prevInfoIndex >= 1)
			{
				Image previousButtonIcon = m_infoButtons[m_prevInfoIndex - 1].GetComponent<Image>();
				previousButtonIcon.sprite = m_infoButtonUnselectedSprite;			
			}
			if(index >= 1)
			{
				Image buttonIcon = m_infoButtons[index - 1].GetComponent<Image>();
				buttonIcon.sprite = m_infoButtonSelectedSprite;
			}
			
			m_prevInfoIndex = index;
			
			BioInfo bioInfo = info.BioInfo[index];
			
			m_subheaderText.text = Locale.Instance.GetString(bioInfo.HeadingTextId);
			m_descriptionText.text = Locale.Instance.GetString(bioInfo.BodyTextId);
		}
		
		public void OnInfoButton1Click()
		{
			// Tapping the button that is already selected goes back to the default entry 0.
			if(m_prevInfoIndex == 1)
			{
				SetInfoIndex(0);
			}
			else
			{
				SetInfoIndex(1);
			}
		}
		
		public void OnInfoButton2Click()
		{
			if(m_prevInfoIndex == 2)
			{
				SetInfoIndex(0);
			}
			else
			{
				SetInfoIndex(2);
			}
		}
		
		public void OnInfoButton3Click()
		{
			if(m_prevInfoIndex == 3)
			{
				SetInfoIndex(0);
			}
			else
			{
				SetInfoIndex(3);
			}
		}
	}
}

/*
 * Toggles the music channel's mute in the audio manager and swaps the button image to match. The
 * sprite is refreshed on enable, so it reflects changes made elsewhere while the button was
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARVETEC
{
	public class MusicButton : MonoBehaviour
	{
		[SerializeField] private Image m_image = null;
		[SerializeField] private Sprite m_soundOnSprite = null;
		[SerializeField] private Sprite m_soundOffSprite = null;

		void Start()
		{
		}

		void Update()
		{
		}

		void OnEnable()
		{
			UpdateSprite();
		}

		public void OnClick()
		{
			// Mute state is read from the audio manager, not kept here, so UpdateSprite shows
			// whatever the manager reports after the toggle.
			if(AudioManager.Instance.IsChannelMuted(AudioTrack.ChannelType.Music))
				AudioManager.Instance.UnmuteChannel(AudioTrack.ChannelType.Music);
			else
				AudioManager.Instance.MuteChannel(AudioTrack.ChannelType.Music);

			UpdateSprite();
		}

		private void UpdateSprite()
		{
			if(AudioManager.Instance.IsChannelMuted(AudioTrack.ChannelType.Music))
				m_image.sprite = m_soundOffSprite;
			else
				m_image.sprite = m_soundOnSprite;
		}
	}
}

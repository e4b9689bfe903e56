/*
 * Plays one clip through its own AudioSource, added to the AudioManager's game object, and owns
 * that source's volume, mute state and a linear fade. PlayAudioClip sets the clip and starts it,
 * optionally fading in from silence. FadeIn and FadeOut only set fade endpoints and reset the
 * timer; Update must run every frame to advance the fade and write the interpolated volume. A
 * fade-out flagged for cleanup stops the source and raises ReadyForCleanup, after which the owner
 * calls Cleanup to destroy the component.
 */
using System;
using UnityEngine;


namespace GARVETEC
{
public class AudioTrack
{
	public enum ChannelType
	{
		Sfx,
		Music,
	}

	private ChannelType m_type;
	private AudioSource m_source;
	/// <summary>
	/// Target volume used as the fade endpoint and restored by Unmute.
	/// </summary>
	private float m_volume;
	private bool m_muted;

	private float m_fadeElapsedTime;
	private float m_fadeDuration;
	private float m_fadeFromValue;
	private float m_fadeToValue;
	private bool m_cleanupAfterFade;
	private bool m_readyForCleanup;

	public AudioTrack (ChannelType channelType)
	{
		m_type = channelType;
		m_source = AudioManager.Instance.gameObject.AddComponent<AudioSource>();
	}

	public ChannelType Type {
		get { return m_type; }
		set { m_type = value; }
	}

	public AudioSource Source {
		get { return m_source; }
		set { m_source = value; }
	}

	public bool Fading {
		// Both values start at zero, so a new track reports not fading until a fade is set up.
		get { return m_fadeElapsedTime != m_fadeDuration; }
	}

	public bool FadingOut {
		get { return Fading && m_fadeToValue == 0.0F; }
	}

	public bool ReadyForCleanup {
		get { return m_readyForCleanup; }
	}

	public void PlayAudioClip(AudioClip audioClip, float volume, bool loop = false, float fadeInDuration = 0.0F)
	{
		m_volume = volume;
		m_source.clip = audioClip;
		m_source.loop = loop;

		// Starting the source at zero keeps the first frame from sounding at full volume before
		// the fade takes over.
		if (fadeInDuration > 0) {
			m_source.volume = 0.0F;
			FadeIn(fadeInDuration);
		} else {
			m_source.volume = volume;
		}
		m_source.Play();
	}

	public void Mute()
	{
		m_muted = true;
		m_source.volume = 0.0F;
	}

	public void Unmute()
	{
		m_muted = false;
		m_source.volume = m_volume;
	}

	public void FadeIn(float duration)
	{
		m_fadeFromValue = 0.0F;
		m_fadeToValue = m_volume;
		m_fadeElapsedTime = 0.0F;
		m_fadeDuration = duration;
		m_cleanupAfterFade = false;
	}

	public void FadeOut(float duration, bool cleanupAfterFade = true)
	{
		m_fadeFromValue = m_volume;
		m_fadeToValue = 0.0F;
		m_fadeElapsedTime = 0.0F;
		m_fadeDuration = duration;
		m_cleanupAfterFade = cleanupAfterFade;
	}

	public void Update()
	{
		if (m_fadeElapsedTime < m_fadeDuration) {
			// Example: duration 1.0 with deltaTime 0.4 gives 0.4, 0.8, then 1.2, which is clamped
			// to 1.0 so the lerp lands exactly on the target.
			m_fadeElapsedTime += Time.deltaTime;

			if (m_fadeElapsedTime > m_fadeDuration) {
				m_fadeElapsedTime = m_fadeDuration;
				if (m_cleanupAfterFade) {
					m_source.Stop();
					m_readyForCleanup = true;
				}
			}

			// While muted, the fade timer still advances but the volume stays at zero; Unmute then
			// jumps straight to the full target volume.
			if (!m_muted) {
				m_source.volume = Mathf.Lerp(m_fadeFromValue, m_fadeToValue, m_fadeElapsedTime/m_fadeDuration);
			}
		}
	}

	public void Cleanup()
	{
		UnityEngine.Object.Destroy(m_source);
	}
	
}

}

using System.Collections.Generic;
using UnityEngine;


namespace GARVETEC
{
/// <summary>
/// Plays music and sound effects on AudioTracks, one AudioSource each, and advances their fades.
/// Clips are loaded by name from Resources/Audio.
/// </summary>
public class AudioManager : MonoBehaviour
{
	[SerializeField]
	private float m_musicFadeOutDuration = 1.0F;

	private List<AudioTrack> m_tracks = new List<AudioTrack>();
	private AudioTrack m_musicTrack;
	private List<AudioTrack.ChannelType> m_mutedChannels = new List<AudioTrack.ChannelType>();

	private static AudioManager m_instance = null;

	public static AudioManager Instance {
		get {
			if (m_instance == null) {
				GameObject prefab = Resources.Load<GameObject>("Prefabs/Managers/AudioManager");
				GameObject instance = GameObject.Instantiate(prefab) as GameObject;
				instance.name = prefab.name;
			}
			return m_instance;
		}
	}

	private void Awake()
	{
		if (m_instance != null) {
			Debug.LogError("Cannot instantiate more than one AudioManager!");
			Destroy(gameObject);
		} else {
			m_instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// A faded-out track is done when its fade ends, a sound effect when its source stops.
	/// </summary>
	private void Update()
	{
		for (int i = m_tracks.Count - 1; i >= 0; --i) {
			AudioTrack track = m_tracks[i];
			track.Update();
			if (track.ReadyForCleanup || (track.Type == AudioTrack.ChannelType.Sfx && !track.Source.isPlaying)) {
				track.Cleanup();
				m_tracks.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// The music playing so far fades out over m_musicFadeOutDuration while the new clip starts.
	/// </summary>
	public void PlayMusic(string clipName, float volume = 1.0F, bool loop = true, float fadeInDuration = 0.0F)
	{
		if (m_musicTrack != null) {
			m_musicTrack.FadeOut(m_musicFadeOutDuration);
		}
		m_musicTrack = PlayClip(AudioTrack.ChannelType.Music, clipName, volume, loop, fadeInDuration);
	}

	public void PlaySfx(string clipName, float volume = 1.0F)
	{
		PlayClip(AudioTrack.ChannelType.Sfx, clipName, volume, false, 0.0F);
	}

	public bool IsChannelMuted(AudioTrack.ChannelType channel)
	{
		return m_mutedChannels.Contains(channel);
	}

	public void MuteChannel(AudioTrack.ChannelType channel)
	{
		if (!m_mutedChannels.Contains(channel)) {
			m_mutedChannels.Add(channel);
		}
		foreach (AudioTrack track in m_tracks) {
			if (track.Type == channel) {
				track.Mute();
			}
		}
	}

	public void UnmuteChannel(AudioTrack.ChannelType channel)
	{
		m_mutedChannels.Remove(channel);
		foreach (AudioTrack track in m_tracks) {
			if (track.Type == channel) {
				track.Unmute();
			}
		}
	}

	private AudioTrack PlayClip(AudioTrack.ChannelType channel, string clipName, float volume, bool loop, float fadeInDuration)
	{
		AudioTrack track = new AudioTrack(channel);
		track.PlayAudioClip(Resources.Load<AudioClip>("Audio/" + clipName), volume, loop, fadeInDuration);
		// Tracks started on a muted channel stay silent until it is unmuted.
		if (IsChannelMuted(channel)) {
			track.Mute();
		}
		m_tracks.Add(track);
		return track;
	}
}

}

// Part of the stand-in for the Unity engine: AudioSource and AudioClip (state only, no sound).
using System;

namespace UnityEngine
{
    /// <summary>A placeholder clip: a name and a length in seconds.</summary>
    public sealed class AudioClip : Object
    {
        [SerializeField] private float m_Length = 1f;

        private AudioClip()
        {
        }

        public float length
        {
            get { return m_Length; }
        }
    }

    /// <summary>
    /// Holds what would be playing. isPlaying is true from Play (or PlayOneShot) until Stop, or until the
    /// clip's length has passed when it does not loop.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        private bool m_mainPlaying;
        private int m_mainPlay;
        private int m_oneShots;
        private int m_stops;

        private AudioSource()
        {
        }

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Math.Max(0f, Math.Min(1f, value)); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool isPlaying
        {
            get { return (m_mainPlaying || m_oneShots > 0) && enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Starts the clip over; without a clip nothing plays.</summary>
        public void Play()
        {
            int play = ++m_mainPlay;
            m_mainPlaying = m_Clip != null;
            if (m_mainPlaying && !m_Loop)
            {
                Engine.After(Math.Max(0f, m_Clip.length), () =>
                {
                    if (m_mainPlay == play)
                    {
                        m_mainPlaying = false;
                    }
                });
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            int stops = m_stops;
            m_oneShots++;
            Engine.After(Math.Max(0f, clip.length), () =>
            {
                if (m_stops == stops)
                {
                    m_oneShots--;
                }
            });
        }

        /// <summary>Stops the clip and the one-shots.</summary>
        public void Stop()
        {
            m_mainPlay++;
            m_mainPlaying = false;
            m_stops++;
            m_oneShots = 0;
        }
    }
}

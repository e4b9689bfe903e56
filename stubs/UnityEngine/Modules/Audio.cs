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

        internal float Length
        {
            get { return m_Length; }
        }
    }

    /// <summary>
    /// Holds what would be playing. isPlaying is true from Play until Stop, or until the clip's length has
    /// passed when it does not loop.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        private bool m_playing;
        private int m_plays;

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
            set { m_Volume = Mathf.Clamp01(value); }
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
            get { return m_playing && enabled && gameObject.activeInHierarchy; }
        }

        /// <summary>Starts the clip over; without a clip nothing plays.</summary>
        public void Play()
        {
            int play = ++m_plays;
            m_playing = m_Clip != null;
            if (m_playing && !m_Loop)
            {
                Engine.After(Math.Max(0f, m_Clip.Length), () =>
                {
                    if (m_plays == play)
                    {
                        m_playing = false;
                    }
                });
            }
        }

        public void Stop()
        {
            m_plays++;
            m_playing = false;
        }
    }
}

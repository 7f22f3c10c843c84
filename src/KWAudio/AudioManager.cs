using System;
using System.Collections.Generic;
using KWCore.Utils;
using UnityEngine;

namespace KWAudio
{
    [Serializable]
    public class AudioSoundList
    {
        public AudioClip ButtonNegative;
        public AudioClip JetPackStart;
        public AudioClip HitFloor;
        public AudioClip Jump;
        public AudioClip PetHit;
    }

    /// <summary>
    /// Plays clips on numbered channels, one AudioSource each, added on this object as needed.
    /// </summary>
    public class AudioManager : MonoSingleton<AudioManager>
    {
        [SerializeField] private AudioSoundList m_audioSoundList = new AudioSoundList();

        private readonly List<AudioSource> m_channels = new List<AudioSource>();

        public AudioSoundList AudioSoundList
        {
            get { return m_audioSoundList; }
        }

        /// <summary>
        /// The engine stand-in's AudioSource has no volume, so volume is not applied.
        /// </summary>
        public void PlayOneShot(AudioClip clip, int channel, float volume)
        {
            Play(clip, channel);
        }

        public void Play(AudioClip clip, int channel = 0)
        {
            while (m_channels.Count <= channel)
            {
                m_channels.Add(gameObject.AddComponent<AudioSource>());
            }
            m_channels[channel].clip = clip;
            m_channels[channel].Play();
        }
    }
}

// Stand-in for the game engine's animation, audio, effects and asset types; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>
    /// Keeps the parameters it is given. Every state is one second long: the normalized time grows
    /// by the frame's deltaTime x speed and starts again at 0 on Play.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        [NonSerialized] internal float m_time;

        public float speed { get; set; } = 1f;

        /// <summary>
        /// The host's part, not engine API: the state last passed to Play (null before).
        /// </summary>
        public string CurrentState { get; private set; }

        public void SetBool(string name, bool value) => m_parameters[name] = value;
        public void SetFloat(string name, float value) => m_parameters[name] = value;
        public void SetInteger(string name, int value) => m_parameters[name] = value;
        public void SetTrigger(string name) => m_parameters[name] = true;

        public void Play(string stateName)
        {
            CurrentState = stateName;
            m_time = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = m_time };
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Plays from Play until Stop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        private bool m_emissionEnabled = true;

        /// <summary>
        /// A copy that writes through to this system, as in the engine.
        /// </summary>
        public EmissionModule emission => new EmissionModule(this);

        public void Play()
        {
            // Nothing is drawn
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem system)
            {
                m_system = system;
            }

            public bool enabled { get => m_system.m_emissionEnabled; set => m_system.m_emissionEnabled = value; }
        }
    }

    public class TrailRenderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool emitting { get; set; } = true;

        public void Clear()
        {
            // Nothing is drawn
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}

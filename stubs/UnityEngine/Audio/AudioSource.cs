// Stand-ins for Unity's AudioSource and AudioClip. Nothing is heard: a source plays its clip for
// the clip's length divided by the pitch, in real (unscaled) time as Unity's audio does, and keeps
// volume, pitch and loop. With playOnAwake a source starts when it becomes active and
// enabled (noticed at the next call, frame update or end of frame); an inactive or disabled source
// is silent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>Length of the clip in seconds.</summary>
        public float length { get; private set; }

        /// <summary>Not Unity's signature (Unity's Create takes sample counts): a placeholder clip
        /// of the given name and length in seconds.</summary>
        public static AudioClip Create(string name, float lengthSeconds)
        {
            if (lengthSeconds < 0f) throw new ArgumentOutOfRangeException("lengthSeconds");
            return new AudioClip { name = name, length = lengthSeconds };
        }
    }

    public sealed class AudioSource : Behaviour, IEngineUpdate
    {
        static readonly List<AudioSource> s_all = new List<AudioSource>();

        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;

        [NonSerialized] bool m_playing;
        [NonSerialized] float m_time;
        [NonSerialized] bool m_wasLive;

        public AudioSource() { s_all.Add(this); }

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        /// <summary>True while the clip plays (not past its end unless looping).</summary>
        public bool isPlaying { get { return Sync() && m_playing; } }

        /// <summary>Starts the clip from its beginning (needs an active, enabled source and a clip).</summary>
        public void Play()
        {
            if (!Sync()) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_time = 0f;
            m_playing = m_Clip != null;
        }

        // --- engine side ---------------------------------------------------------------------

        /// <summary>Whether the source is live; notices that it became live since it was last
        /// seen: it starts over (stopped, then playing if playOnAwake), as Unity does on enable.</summary>
        bool Sync()
        {
            bool live = !m_destroyed && m_gameObject != null && isActiveAndEnabled;
            bool reenabled = live && !m_wasLive;
            m_wasLive = live;
            if (reenabled)
            {
                m_playing = false;
                m_time = 0f;
                if (m_PlayOnAwake) Play();
            }
            return live;
        }

        /// <summary>End of each frame (EngineHooks): every source notes whether it is live.</summary>
        internal static void SweepActivity()
        {
            s_all.RemoveAll(a => a.m_destroyed);
            foreach (AudioSource a in s_all.ToArray()) a.Sync();
        }

        void IEngineUpdate.EngineFixedUpdate() { }
        void IEngineUpdate.EngineUpdate()
        {
            if (!Sync() || !m_playing) return;
            m_time += Time.unscaledDeltaTime * Math.Abs(m_Pitch);
            float length = m_Clip == null ? 0f : m_Clip.length;
            if (m_time < length) return;
            if (m_Loop && length > 0f) m_time %= length;
            else { m_playing = false; m_time = 0f; }
        }
    }
}

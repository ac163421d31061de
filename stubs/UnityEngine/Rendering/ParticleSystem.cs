// Stand-in for Unity's ParticleSystem. No particle is simulated: the system keeps Unity's timing
// (it emits for `duration`, again and again when it loops, and each particle lives
// `startLifetime`), so IsAlive changes as in Unity. Time is the scaled game time,
// advanced by the frame loop. With playOnAwake the system starts when its object becomes active
// (noticed at the next call, frame update or end of frame). duration, loop, startLifetime and
// playOnAwake are settable here as in Unity's older API (Unity now sets them through `main`).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component, IEngineUpdate
    {
        enum State { Stopped, Playing, Paused }

        static readonly List<ParticleSystem> s_all = new List<ParticleSystem>();

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] bool m_PlayOnAwake = true;

        [NonSerialized] State m_state = State.Stopped;
        [NonSerialized] bool m_emitting;
        [NonSerialized] float m_clock, m_emitStart, m_aliveUntil;
        [NonSerialized] bool m_wasLive;

        public ParticleSystem() { s_all.Add(this); }

        public float duration { get { return m_Duration; } set { m_Duration = Math.Max(0.05f, value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = Math.Max(0f, value); } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.PlaySelf(); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.StopSelf(); }

        /// <summary>True while the system emits or any of its particles lives (children too).</summary>
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) if (ps.AliveSelf()) return true;
            return false;
        }

        // --- engine side ---------------------------------------------------------------------

        ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        void PlaySelf()
        {
            Sync();
            if (m_state == State.Playing) return;
            m_state = State.Playing;
            m_emitting = true;
            m_emitStart = m_clock;
        }

        void StopSelf()
        {
            Sync();
            if (m_emitting) m_aliveUntil = Math.Max(m_aliveUntil, m_clock + m_StartLifetime);
            m_emitting = false;
            m_state = State.Stopped;
        }

        bool AliveSelf()
        {
            Sync();
            return (m_state == State.Playing && m_emitting) || m_clock < m_aliveUntil;
        }

        /// <summary>Notices that the object became active since it was last seen: the system
        /// starts over (cleared, then playing if playOnAwake), as Unity does on enable.</summary>
        void Sync()
        {
            bool live = !m_destroyed && m_gameObject != null && m_gameObject.activeInHierarchy;
            bool reenabled = live && !m_wasLive;
            m_wasLive = live;
            if (!reenabled) return;
            m_state = State.Stopped;
            m_emitting = false;
            m_aliveUntil = m_clock;
            if (m_PlayOnAwake) PlaySelf();
        }

        /// <summary>End of each frame (EngineHooks): every system notes whether its object is active.</summary>
        internal static void SweepActivity()
        {
            s_all.RemoveAll(ps => ps.m_destroyed);
            foreach (ParticleSystem ps in s_all.ToArray()) ps.Sync();
        }

        void Advance(float dt)
        {
            if (dt <= 0f) return;
            m_clock += dt;
            if (m_state != State.Playing) return;
            if (m_emitting)
            {
                if (!m_Loop && m_clock - m_emitStart >= m_Duration)
                {
                    m_emitting = false;
                    m_aliveUntil = Math.Max(m_aliveUntil, m_emitStart + m_Duration + m_StartLifetime);
                }
                else m_aliveUntil = Math.Max(m_aliveUntil, m_clock + m_StartLifetime);
            }
            if (!m_emitting && m_clock >= m_aliveUntil) m_state = State.Stopped;
        }

        void IEngineUpdate.EngineFixedUpdate() { }
        void IEngineUpdate.EngineUpdate()
        {
            Sync();
            Advance(Time.deltaTime);
        }
    }
}

// Stand-in for Unity's Animator (Mecanim). Nothing is drawn: the animator keeps its parameters and
// plays placeholder clips that the host describes (a name, a length and named animation events).
// Which trigger, bool value or state name starts which clip is also said by the host, in place of
// the controller asset. While a clip plays, its events are sent to the object's scripts by method
// name at their times, as Unity's animation events are.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, UnscaledTime = 2 }

    public class Animator : Behaviour, IEngineUpdate
    {
        // --- placeholder clips and transitions (set by the host; copied by Instantiate) ----------

        [Serializable]
        class ClipEvent
        {
            public float time;
            public string function;
            public object parameter;
        }

        [Serializable]
        class Clip
        {
            public string name;
            public float length;
            public List<ClipEvent> events = new List<ClipEvent>();
        }

        [Serializable]
        class Transition
        {
            public string parameter;
            public bool isTrigger;
            public bool value;
            public string clip;
        }

        List<Clip> m_clips = new List<Clip>();
        List<Transition> m_transitions = new List<Transition>();
        string m_defaultClip;
        float m_speed = 1f;
        AnimatorUpdateMode m_updateMode = AnimatorUpdateMode.Normal;

        // --- run-time state (reset when the animator is disabled, as Unity does) ----------------

        [NonSerialized] Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        [NonSerialized] Dictionary<string, int> m_ints = new Dictionary<string, int>();
        [NonSerialized] List<string> m_triggers = new List<string>();
        [NonSerialized] Clip m_current;
        [NonSerialized] string m_stateName;
        [NonSerialized] float m_time;
        [NonSerialized] int m_nextEvent;
        [NonSerialized] int m_starts;
        [NonSerialized] bool m_initialized;
        [NonSerialized] int m_lastFrame = -1;

        public float speed { get { return m_speed; } set { m_speed = value; } }
        /// <summary>UnscaledTime plays on while Time.timeScale is 0 (a pause menu).</summary>
        public AnimatorUpdateMode updateMode { get { return m_updateMode; } set { m_updateMode = value; } }

        // --- parameters --------------------------------------------------------------------------

        public void SetTrigger(string name)
        {
            if (!Live()) return;
            if (!m_triggers.Contains(name)) m_triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            if (!Live()) return;
            m_triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            if (!Live()) return;
            bool old;
            m_bools.TryGetValue(name, out old);
            m_bools[name] = value;
            if (old == value) return;
            foreach (Transition t in m_transitions)
            {
                if (!t.isTrigger && t.parameter == name && t.value == value) { StartClip(t.clip); break; }
            }
        }

        public bool GetBool(string name)
        {
            CheckContinuity();
            bool value;
            m_bools.TryGetValue(name, out value);
            return value;
        }

        public void SetInteger(string name, int value)
        {
            if (!Live()) return;
            m_ints[name] = value;
        }

        public int GetInteger(string name)
        {
            CheckContinuity();
            int value;
            m_ints.TryGetValue(name, out value);
            return value;
        }

        /// <summary>Starts the state of that name at once (its clip, when the host gave one).</summary>
        public void Play(string stateName)
        {
            if (!Live()) return;
            StartClip(stateName);
        }

        // --- not Unity API: how the host describes the controller's clips and transitions -------

        /// <summary>Not Unity API. Gives this animator a placeholder clip of that length with events
        /// (time in seconds, script method name) sent to the object's scripts when it plays.</summary>
        public void AddClip(string clipName, float length, params (float time, string function)[] events)
        {
            Clip clip = FindClip(clipName);
            if (clip == null)
            {
                clip = new Clip();
                clip.name = clipName;
                m_clips.Add(clip);
            }
            clip.length = length;
            clip.events.Clear();
            foreach (var e in events) AddClipEvent(clipName, e.time, e.function, null);
        }

        /// <summary>Not Unity API. Adds an event carrying one string, int or float parameter.</summary>
        public void AddClipEvent(string clipName, float time, string function, object parameter)
        {
            Clip clip = FindClip(clipName);
            if (clip == null) throw new ArgumentException("No clip named " + clipName + " on " + name);
            ClipEvent e = new ClipEvent();
            e.time = time;
            e.function = function;
            e.parameter = parameter;
            int i = 0;
            while (i < clip.events.Count && clip.events[i].time <= time) i++;
            clip.events.Insert(i, e);
        }

        /// <summary>Not Unity API. The entry state: the clip started when the animator first runs and
        /// each time it runs again after its object or itself was disabled.</summary>
        public void SetDefaultClip(string clipName) { m_defaultClip = clipName; }

        /// <summary>Not Unity API. Setting that trigger starts that clip.</summary>
        public void MapTrigger(string trigger, string clipName)
        {
            Transition t = new Transition();
            t.parameter = trigger;
            t.isTrigger = true;
            t.clip = clipName;
            m_transitions.Add(t);
        }

        /// <summary>Not Unity API. Setting that bool to that value (from the other) starts that clip.</summary>
        public void MapBool(string parameter, bool value, string clipName)
        {
            Transition t = new Transition();
            t.parameter = parameter;
            t.value = value;
            t.clip = clipName;
            m_transitions.Add(t);
        }

        /// <summary>Not Unity API. The name of the state playing (the last started), or null.</summary>
        public string currentStateName { get { CheckContinuity(); return m_stateName; } }

        // --- the frame loop ----------------------------------------------------------------------

        public void EngineFixedUpdate() { }

        public void EngineUpdate()
        {
            CheckContinuity();
            m_lastFrame = Time.frameCount;
            if (!m_initialized)
            {
                m_initialized = true;
                if (m_stateName == null && m_defaultClip != null) StartClip(m_defaultClip);
            }
            ConsumeTriggers();
            Step(m_updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }

        void ConsumeTriggers()
        {
            foreach (string trigger in m_triggers.ToArray())
            {
                foreach (Transition t in m_transitions)
                {
                    if (!t.isTrigger || t.parameter != trigger) continue;
                    m_triggers.Remove(trigger);
                    StartClip(t.clip);
                    break;
                }
            }
        }

        /// <summary>Advances the playing clip and sends the events it passes; at its end the clip
        /// stops.</summary>
        void Step(float dt)
        {
            if (m_current == null) return;
            m_time += dt * m_speed;
            while (m_current != null)
            {
                Clip clip = m_current;
                int starts = m_starts;
                while (m_nextEvent < clip.events.Count && clip.events[m_nextEvent].time <= m_time)
                {
                    ClipEvent e = clip.events[m_nextEvent++];
                    gameObject.SendMessage(e.function, e.parameter, SendMessageOptions.DontRequireReceiver);
                    // An event may disable the object (the animator then starts over, as on any
                    // disable), restart the clip or start another one.
                    if (!isActiveAndEnabled) { ResetState(); return; }
                    if (m_destroyed || m_starts != starts) return;
                }
                if (m_time < clip.length) return;
                m_current = null;
            }
        }

        void StartClip(string stateName)
        {
            m_initialized = true;
            m_starts++;
            m_stateName = stateName;
            m_current = FindClip(stateName);
            m_time = 0f;
            m_nextEvent = 0;
        }

        Clip FindClip(string clipName)
        {
            foreach (Clip c in m_clips) if (c.name == clipName) return c;
            return null;
        }

        bool Live()
        {
            CheckContinuity();
            return isActiveAndEnabled;
        }

        /// <summary>The frame loop updates a live animator every frame, so a frame missed means it was
        /// disabled or its object deactivated since: then it starts over, as Unity resets an animator
        /// on disable.</summary>
        void CheckContinuity()
        {
            if (m_lastFrame < 0) return;
            if (Time.frameCount <= m_lastFrame + 1 && Time.frameCount >= m_lastFrame) return;
            ResetState();
        }

        void ResetState()
        {
            m_lastFrame = -1;
            m_bools.Clear();
            m_ints.Clear();
            m_triggers.Clear();
            m_current = null;
            m_stateName = null;
            m_time = 0f;
            m_nextEvent = 0;
            m_initialized = false;
        }
    }
}

// Stand-in for Unity's UnityEngine.Audio.AudioMixer: exposed parameters (e.g. volumes in dB) keep
// the values set; nothing is mixed. The public constructor is not Unity API (mixers are assets).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_values = new Dictionary<string, float>();

        public AudioMixer() : this("AudioMixer") { }
        public AudioMixer(string name) { this.name = name; }

        /// <summary>Sets an exposed parameter; true when it was set.</summary>
        public bool SetFloat(string name, float value)
        {
            if (string.IsNullOrEmpty(name)) return false;
            m_values[name] = value;
            return true;
        }

        /// <summary>Reads an exposed parameter; false when it was never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            if (name != null && m_values.TryGetValue(name, out value)) return true;
            value = 0f;
            return false;
        }
    }
}

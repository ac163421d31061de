// Stand-in for Unity's Input (keyboard only; pointers come through EventSystems). The host sets
// key states with SetKey (not a Unity API); GetKeyDown/GetKeyUp are true during the frame after
// the change, until the frame loop ends that frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

        /// <summary>Not a Unity API: presses (true) or releases (false) a key, from the next frame.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && s_held.Add(key)) s_down.Add(key);
            else if (!pressed && s_held.Remove(key)) s_up.Add(key);
        }

        /// <summary>Not a Unity API: Unity's name of a key ("a", "1", "space", "escape", "up",
        /// "left shift", "f1"...) as its KeyCode.</summary>
        public static KeyCode KeyFromName(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            KeyCode key;
            if (s_names.TryGetValue(name, out key)) return key;
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
            if (name.Length >= 2 && name[0] == 'f' && int.TryParse(name.Substring(1), out int f) && f >= 1 && f <= 12) return KeyCode.F1 + (f - 1);
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        static readonly Dictionary<string, KeyCode> s_names = new Dictionary<string, KeyCode>
        {
            { "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "return", KeyCode.Return },
            { "pause", KeyCode.Pause }, { "escape", KeyCode.Escape }, { "space", KeyCode.Space },
            { "delete", KeyCode.Delete }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow },
            { "right", KeyCode.RightArrow }, { "left", KeyCode.LeftArrow },
            { "right shift", KeyCode.RightShift }, { "left shift", KeyCode.LeftShift },
            { "right ctrl", KeyCode.RightControl }, { "left ctrl", KeyCode.LeftControl },
            { "right alt", KeyCode.RightAlt }, { "left alt", KeyCode.LeftAlt },
        };

        /// <summary>End of a frame (Host.RunFrame): the Down/Up flags of that frame are over.</summary>
        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
        }

        /// <summary>Host.Reset: every key released, no flags.</summary>
        internal static void ResetAll()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
        }
    }
}

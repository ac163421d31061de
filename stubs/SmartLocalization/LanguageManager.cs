// Stand-in for SmartLocalization's LanguageManager: the texts of the loaded language, read from the
// game's language files. Each file is "<code>.txt" (en.txt, fr.txt) with one "key=value" per line;
// blank lines and lines starting with '#' are skipped, and "\n" in a value is a line break. The
// files are looked for in a Localization folder next to the running assembly, else in
// src/Localization (or Localization) found walking up from the current directory.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager : MonoBehaviour
    {
        /// <summary>The language loaded when the manager is made.</summary>
        const string DefaultLanguage = "en";

        static LanguageManager s_instance;

        [NonSerialized] string m_languageCode;
        [NonSerialized] Dictionary<string, string> m_texts = new Dictionary<string, string>();

        /// <summary>Made on first use, on its own object kept across scene loads, with the default
        /// language loaded.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    LanguageManager manager = go.AddComponent<LanguageManager>();
                    manager.Load(DefaultLanguage);
                    s_instance = manager;
                }
                return s_instance;
            }
        }

        /// <summary>The text of the key in the loaded language, or null when it has none.</summary>
        public string GetTextValue(string key)
        {
            string value;
            if (key != null && m_texts.TryGetValue(key, out value)) return value;
            Debug.LogError("LanguageManager: no text for key '" + key + "' in language '" + m_languageCode + "'");
            return null;
        }

        /// <summary>Loads the language with this code ("en", "fr"...); a language without a file is
        /// refused and the loaded one kept.</summary>
        public void ChangeLanguage(string languageCode)
        {
            if (languageCode == m_languageCode) return;
            if (FindLanguageFile(languageCode) == null)
            {
                Debug.LogWarning("LanguageManager: language '" + languageCode + "' is not supported; keeping '" + m_languageCode + "'");
                return;
            }
            Load(languageCode);
        }

        void Load(string languageCode)
        {
            string path = FindLanguageFile(languageCode);
            if (path == null)
            {
                Debug.LogError("LanguageManager: no file for language '" + languageCode + "'");
                return;
            }
            Dictionary<string, string> texts = new Dictionary<string, string>();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
            }
            m_texts = texts;
            m_languageCode = languageCode;
            Debug.Log("LanguageManager: language '" + languageCode + "' loaded (" + texts.Count + " texts)");
        }

        static string FindLanguageFile(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode) || languageCode.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
            string file = languageCode + ".txt";
            string beside = Path.Combine(AppContext.BaseDirectory, "Localization", file);
            if (File.Exists(beside)) return beside;
            for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                string inSrc = Path.Combine(dir.FullName, "src", "Localization", file);
                if (File.Exists(inSrc)) return inSrc;
                string here = Path.Combine(dir.FullName, "Localization", file);
                if (File.Exists(here)) return here;
            }
            return null;
        }
    }
}

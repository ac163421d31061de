// Stand-in for PaperPlaneTools' RateBox (the "rate this app" prompt). No dialog is drawn: showing
// it is logged and counted (ShownCount, not a PaperPlaneTools API). Its condition is that the
// player has not rejected it (RejectDialog, kept in PlayerPrefs); Show checks it, ForceShow does not.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBoxTextSettings
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string RateButtonTitle { get; set; }
        public string PostponeButtonTitle { get; set; }
        public string RejectButtonTitle { get; set; }
    }

    public class RateBox
    {
        const string RejectedKey = "PaperPlaneTools.RateBox.Rejected";

        static RateBox s_instance;

        public static RateBox Instance
        {
            get
            {
                if (s_instance == null) s_instance = new RateBox();
                return s_instance;
            }
        }

        /// <summary>Not a PaperPlaneTools API: how many times the prompt was shown in this process.</summary>
        public static int ShownCount { get; private set; }

        /// <summary>Texts of the prompt Show displays.</summary>
        public RateBoxTextSettings DefaultTextSettings { get; set; }

        /// <summary>Whether the prompt may be shown: not after the player rejected it.</summary>
        public bool CheckConditionsAreMet()
        {
            return PlayerPrefs.GetInt(RejectedKey, 0) == 0;
        }

        /// <summary>The player does not want to be asked again.</summary>
        public void RejectDialog()
        {
            PlayerPrefs.SetInt(RejectedKey, 1);
            Debug.Log("RateBox: rejected, it will not be shown again");
        }

        /// <summary>Shows the prompt with DefaultTextSettings when the conditions are met.</summary>
        public void Show()
        {
            if (!CheckConditionsAreMet())
            {
                Debug.Log("RateBox: conditions not met, not shown");
                return;
            }
            RateBoxTextSettings t = DefaultTextSettings ?? new RateBoxTextSettings();
            Display(t.Title, t.Message, t.RateButtonTitle, t.PostponeButtonTitle, t.RejectButtonTitle);
        }

        /// <summary>Shows the prompt whatever the conditions.</summary>
        public void ForceShow(string title, string message, string rateButtonTitle, string postponeButtonTitle)
        {
            Display(title, message, rateButtonTitle, postponeButtonTitle, null);
        }

        void Display(string title, string message, string rate, string postpone, string reject)
        {
            ShownCount++;
            Debug.Log("RateBox shown: \"" + title + "\" - " + message + " [" + rate + "] [" + postpone + "]" + (reject == null ? "" : " [" + reject + "]"));
        }
    }
}

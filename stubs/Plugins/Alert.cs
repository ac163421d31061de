// Stand-in for PaperPlaneTools' Alert (a native dialog with buttons). No dialog is drawn: showing it
// is logged and it stays open (Alert.Open, not a PaperPlaneTools API) until a test or the host
// presses one of its buttons with Press (not a PaperPlaneTools API), which runs that button's action.
using System;
using UnityEngine;

namespace PaperPlaneTools
{
    public class AlertIOSOptions
    {
        public Alert.ButtonType PreferableButton { get; set; }
        public Alert.ButtonType[] ButtonsAddOrder { get; set; }
    }

    public class Alert
    {
        public enum ButtonType { Positive, Negative, Neutral }

        readonly string m_title;
        readonly string m_message;
        string m_positiveTitle, m_negativeTitle;
        Action m_positiveAction, m_negativeAction;
        AlertIOSOptions m_iosOptions;

        public Alert(string title, string message)
        {
            m_title = title;
            m_message = message;
        }

        /// <summary>Not a PaperPlaneTools API: the alert shown and not yet answered, or null.</summary>
        public static Alert Open { get; private set; }

        /// <summary>Not a PaperPlaneTools API: the alert's title.</summary>
        public string Title { get { return m_title; } }

        public Alert SetPositiveButton(string title, Action action)
        {
            m_positiveTitle = title;
            m_positiveAction = action;
            return this;
        }

        public Alert SetNegativeButton(string title, Action action)
        {
            m_negativeTitle = title;
            m_negativeAction = action;
            return this;
        }

        /// <summary>Options for the iOS dialog (button order and the preferred button).</summary>
        public Alert AddOptions(AlertIOSOptions options)
        {
            m_iosOptions = options;
            return this;
        }

        public Alert Show()
        {
            Open = this;
            string buttons = "";
            ButtonType[] order = m_iosOptions != null && m_iosOptions.ButtonsAddOrder != null
                ? m_iosOptions.ButtonsAddOrder : new[] { ButtonType.Negative, ButtonType.Positive };
            foreach (ButtonType b in order)
            {
                string title = b == ButtonType.Positive ? m_positiveTitle : b == ButtonType.Negative ? m_negativeTitle : null;
                if (title != null) buttons += " [" + title + "]";
            }
            Debug.Log("Alert shown: \"" + m_title + "\"" + (string.IsNullOrEmpty(m_message) ? "" : " - " + m_message) + buttons);
            return this;
        }

        /// <summary>Not a PaperPlaneTools API: presses a button of this alert as the player would,
        /// closing it and running the button's action. False when it has no such button.</summary>
        public bool Press(ButtonType button)
        {
            string title = button == ButtonType.Positive ? m_positiveTitle : button == ButtonType.Negative ? m_negativeTitle : null;
            if (title == null) return false;
            if (Open == this) Open = null;
            Debug.Log("Alert \"" + m_title + "\": [" + title + "] pressed");
            Action action = button == ButtonType.Positive ? m_positiveAction : m_negativeAction;
            if (action != null) action();
            return true;
        }
    }
}

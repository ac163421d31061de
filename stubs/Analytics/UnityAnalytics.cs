// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent; each custom event is
// written to the log with its parameters.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Only two results exist here, and CustomEvent never returns the others of the real enum, such
    /// as TooManyItems.
    /// </summary>
    public enum AnalyticsResult { Ok = 0, InvalidData = 6 }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            StringBuilder text = new StringBuilder("Analytics custom event: ").Append(customEventName);
            if (eventData != null)
            {
                string separator = " {";
                foreach (KeyValuePair<string, object> pair in eventData)
                {
                    text.Append(separator).Append(pair.Key).Append(": ").Append(System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                    separator = ", ";
                }
                if (eventData.Count > 0) text.Append('}');
            }
            Debug.Log(text.ToString());
            return AnalyticsResult.Ok;
        }
    }
}

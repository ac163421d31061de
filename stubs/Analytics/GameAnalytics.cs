// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): nothing is sent; each event is written to
// the log.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Undefined = 0, Source = 1, Sink = 2 }

    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design event: " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event: " + eventName + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The signature is ignored and the receipt only shows as present or absent, while the real
        /// SDK passes both on for receipt validation.
        /// </summary>
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Debug.Log("GameAnalytics business event (Google Play): " + amount + " " + currency + " " + itemType + ":" + itemId + " cart " + cartType
                + (string.IsNullOrEmpty(receipt) ? " (no receipt)" : " (with receipt)"));
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log("GameAnalytics resource event: " + flowType + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency + " " + itemType + ":" + itemId);
        }
    }
}

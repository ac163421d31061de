/*
 * Static pass-through to the GameAnalytics SDK, so game code records events without referencing
 * the SDK directly. The methods that have a body forward their arguments unchanged to the matching
 * GameAnalytics call.
 */
using GameAnalyticsSDK;

public static class AnalyticsManager
{
    /// <summary>
    /// Always true; no setting or platform check changes it.
    /// </summary>
    public static bool useGameAnalytics
    {
        get
        {
            return true;
        }
    }

    public static void NewDesignEvent(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }

    public static void NewDesignEvent(string eventName, float value)
    {
        GameAnalytics.NewDesignEvent(eventName, value);
    }

    public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
    {
        GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, signature);
    }

    public static void NewBusinessEventIOS(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
    {

    }

    public static void NewResourceEvent(GAResourceFlowType type, string currency, float amount, string itemType, string itemId)
    {
        GameAnalytics.NewResourceEvent(type, currency, amount, itemType, itemId);
    }
}

// Stand-in for the OneSignal push notification SDK: no prompt is drawn; the request is logged and
// counted (PromptCount, not a OneSignal API).
using UnityEngine;

public static class OneSignal
{
    /// <summary>Not a OneSignal API: how many times the push permission prompt was asked for.</summary>
    public static int PromptCount { get; private set; }

    /// <summary>Asks the player to allow push notifications.</summary>
    public static void RegisterForPushNotifications()
    {
        PromptCount++;
        Debug.Log("OneSignal: push notification prompt shown");
    }
}

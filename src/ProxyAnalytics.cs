/*
 * Forwards named custom events and their data to Unity Analytics through one routing point.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;


public static class ProxyAnalytics
{
	public static void sendToAnalytics(string customEventName, IDictionary<string, object> eventData)
	{
		Analytics.CustomEvent(customEventName, eventData);
	}

}

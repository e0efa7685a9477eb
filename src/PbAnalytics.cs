/*
 * Every overload ends in the dictionary overload, which builds the one log line; an int event id
 * is cast to enFirebase without a range check.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Analytics events. Here they are written to the log as "[Analytics] name {key=value, ...}".
/// </summary>
public static class PbAnalytics
{
    public static void LogAppEvent(enFirebase eventName)
    {
        LogAppEvent(eventName, (Dictionary<string, object>)null);
    }

    public static void LogAppEvent(int eventId, Dictionary<string, object> parameters)
    {
        LogAppEvent((enFirebase)eventId, parameters);
    }

    public static void LogAppEvent(enFirebase eventName, string key, string value)
    {
        Dictionary<string, object> parameters = null;
        // A null key sends no parameters, so the event logs with empty braces, the same as the
        // one-argument overload.
        if (key != null)
        {
            parameters = new Dictionary<string, object> { { key, value } };
        }
        LogAppEvent(eventName, parameters);
    }

    public static void LogAppEvent(enFirebase eventName, Dictionary<string, object> parameters)
    {
        // Pairs follow the dictionary's enumeration order, and a null value prints as nothing
        // after "=", giving "key=".
        string values = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("[Analytics] " + eventName + " {" + values + "}");
    }
}

// Stands in for the Upsight analytics SDK: each custom event is written to the log.
using System.Collections.Generic;
using UnityEngine;

public static class Upsight
{
    public static void recordCustomEvent(string eventName, Dictionary<string, object> properties = null)
    {
        Debug.Log("Upsight event: " + eventName);
    }
}

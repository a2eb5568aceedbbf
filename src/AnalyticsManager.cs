/*
 * Offers two ReportEvent overloads, taking an event name with or without a dictionary of event
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public void ReportEvent(string eventName)
    {
    }

    public void ReportEvent(string eventName, Dictionary<string, object> eventData)
    {
    }
}

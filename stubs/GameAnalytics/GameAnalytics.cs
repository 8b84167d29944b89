// Stands in for the GameAnalytics SDK: design events are kept in a list and logged.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> DesignEvents = new List<string>();

        public static void NewDesignEvent(string eventName)
        {
            DesignEvents.Add(eventName);
            Console.Error.WriteLine("[GameAnalytics] design event " + eventName);
        }
    }
}

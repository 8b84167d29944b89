/*
 * Lazily created singleton that sends level, A/B test and ad-shown events to GameAnalytics as
 * design events with colon-separated IDs.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GAManager
{
    private static GAManager _instance;
    public static GAManager Instance
    {

        get
        {
            if (_instance == null)
            {
                _instance = new GAManager();
            }

            return _instance;

        }
        private set
        {
            _instance = value;
        }
    }

    public GAManager()
    {
    }

    public void TrackAbTest(string abTestName)
    {
        GameAnalytics.NewDesignEvent("AB Test:" + abTestName);
    }

    public void TrackLevelAchieved(int level)
    {
        // Example: level 3 gives "Level achieved:3_level_achieved".
        GameAnalytics.NewDesignEvent("Level achieved:" + level.ToString() + "_level_achieved");
    }

    public void TrackAdShown(string adType)
    {
        GameAnalytics.NewDesignEvent("Ad shown:" + adType);
    }
}

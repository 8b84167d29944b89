/*
 * Wraps Mixpanel event and people-profile tracking behind a lazily created singleton. Construction
 * first registers three A/B test groups whose callbacks set the shared static flags, then decides
 * whether this device also sends profile data, then sends the first-launch and app-launched data.
 * Every tracking method checks isTrackedEvent or isTrackedPeople first, so a device whose group
 * clears them sends nothing.
 */
using mixpanel;
using System;
using UnityEngine;

public class MixpanelManager
{
    /// <summary>
    /// PlayerPrefs key written on the first tracked launch; its presence marks every later launch.
    /// </summary>
    public static string MIXPANEL_KEY = "MIXPANEL_INIT";
    public static string ABTEST_KEY = "ABTEST_KEY";

    private static MixpanelManager _instance;
    private const string AB_TEST_PROP = "AB test group";
    private const string APP_VERSION_CREATED_PROP = "App version created";
    private const string k_appVersionCreated = "Mixpanel_appVersionCreated";
    /// <summary>
    /// PlayerPrefs key holding this device's one-time people-tracking draw as 1 or 0.
    /// </summary>
    private const string k_IsTracked = "Mixpanel_IsTracked";
    private const string k_IsTrackedEvent = "Mixpanel_IsTrackedEvent";

    /// <summary>
    /// Both flags are static and start false until an A/B test callback or the constructor sets
    /// them.
    /// </summary>
    private static bool isTrackedPeople;
    private static bool isTrackedEvent;


    #region Singleton
    MixpanelManager()
    {
        //Initialize AB tests
        InitializeABTest();

        // Only devices whose group enabled events are considered for people tracking. The draw is
        // made once and stored, so Random.value <= 0.01 keeps roughly one in a hundred such
        // devices profiled on every later launch.
        isTrackedPeople = false;
        if (isTrackedEvent)
        {
            if (!PlayerPrefs.HasKey(k_IsTracked))
                PlayerPrefs.SetInt(k_IsTracked, UnityEngine.Random.value <= 0.01f ? 1 : 0);
            isTrackedPeople = PlayerPrefs.GetInt(k_IsTracked) == 1;
        }
        CreatePeopleFirstTime();
        TrackAppLaunched();
    }

    public static MixpanelManager Instance
    {
        get
        {
            // Created on first access, which runs the whole constructor sequence, including
            // sending the app-launched event.
            if (_instance == null)
                _instance = new MixpanelManager();
            return _instance;
        }
    }

    /// <summary>
    /// Resets the A/B test manager and registers three groups weighted 0.9, 0.05 and 0.05, summing
    /// to 1. Each group's callback sets the scene index, the temp-score mode and the event flag.
    /// With apply false, no group is generated or applied here, so only the super property below is
    /// refreshed from the current flags.
    /// </summary>
    public static void InitializeABTest(bool apply = true)
    {
        ABTestManager.Reset();

        ABTestManager.Instance.CreateABTest("No tracking", 0.9f, () =>
        {
            Misc.Preload.currentSceneBuildIndex = 1;
            ScoreManager.UseTempScore = true;
            isTrackedPeople = false;
            isTrackedEvent = false;
        });

        ABTestManager.Instance.CreateABTest("Control", 0.05f, () =>
        {
            Misc.Preload.currentSceneBuildIndex = 1;
            ScoreManager.UseTempScore = true;
            isTrackedEvent = true;
        });

        ABTestManager.Instance.CreateABTest("Menus", 0.05f, () =>
        {
            Misc.Preload.currentSceneBuildIndex = 2;
            ScoreManager.UseTempScore = false;
            isTrackedEvent = true;
        });

        // The GAManager report does not depend on isTrackedEvent, so untracked groups are still
        // reported there.
        if (apply && ABTestManager.Instance.GenerateOrApplyABTest())
        {
            //Tracking
            GAManager.Instance.TrackAbTest(ABTestManager.Instance.GetCurrentABTestName());
        }

        // Unregistering when not tracked stops a previously registered group name from being
        // attached to later events.
        if (ABTestManager.Instance.HasABTest() && isTrackedEvent)
        { //Register used ab test
            string currentABTest = ABTestManager.Instance.GetCurrentABTestName();
            Mixpanel.Register(AB_TEST_PROP, currentABTest);
        }
        else //unregister
        {
            Mixpanel.Unregister(AB_TEST_PROP);
        }
    }

    //To test if we instantiate the class
    public static bool Instantiate()
    {
        return Instance != null;
    }


    #endregion

    #region Player stats
    public void SetPeopleScore(double score, double totalScore)
    {
        // Profile writes need the people draw, not just event tracking.
        if (!isTrackedPeople)
            return;
        Mixpanel.people.Set("Score", score);
        Mixpanel.people.Set("Total score", totalScore);
    }

    public void SetPeopleLevel(int level)
    {
        if (!isTrackedPeople)
            return;
        Mixpanel.people.Set("Level", level);
    }

    public void SetPeople(double score, double totalScore, int level)
    {
        SetPeopleScore(score, totalScore);
        SetPeopleLevel(level);
    }
    #endregion

    #region Track game events

    /// <summary>
    /// Returns true once MIXPANEL_KEY exists, so a false result is what marks the first tracked
    /// launch.
    /// </summary>
    public static bool IsFirstTimeAppLaunched()
    {
        return PlayerPrefs.HasKey(MIXPANEL_KEY);
    }

    public void CreatePeopleFirstTime()
    {
        if (!isTrackedEvent && !isTrackedPeople)
            return;

        // The key is written before anything is sent, so this block runs at most once per install
        // even if the sends fail.
        if (IsFirstTimeAppLaunched() == false)
        {
            Debug.Log("Mixpanel Init First Time AppLaunched");

            PlayerPrefs.SetInt(MIXPANEL_KEY, 1);

            if (isTrackedEvent)
                TrackFirstTimeAppLaunched();

            if (isTrackedPeople)
            {
                //Create player
                Value value = new Value();

                value["App version"] = Application.version;
                value["Type"] = "Guest";

                //Time trackers
                value["$created"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss");

                //Name
                value["$first_name"] = "Anonymous";
                value["$last_name"] = SystemInfo.deviceUniqueIdentifier;

                if (ABTestManager.Instance.HasABTest())
                {
                    string currentABTest = ABTestManager.Instance.GetCurrentABTestName();
                    value[AB_TEST_PROP] = currentABTest;
                }

                // The whole profile, with the UTC creation time in ISO-8601 form, goes out in a
                // single Set call.
                Mixpanel.people.Set(value);
            }
        }
    }

    /// <summary>
    /// Registering the version as a super property attaches it to this event and to subsequent
    /// events.
    /// </summary>
    public void TrackFirstTimeAppLaunched()
    {
        if (!isTrackedEvent)
            return;

        PlayerPrefs.SetString(k_appVersionCreated, Application.version);
        Mixpanel.Register(APP_VERSION_CREATED_PROP, Application.version);

        Mixpanel.Track("First time app launched");
    }

    public void TrackAppLaunched()
    {
        if (!isTrackedEvent)
            return;

        Mixpanel.Track("App launched");
    }

    public void TrackLevelUp(int newLevel, double score, double totalScore)
    {
        if(!isTrackedEvent)
            return;

        // Profile updates are no-ops without the people draw; the event itself still carries the
        // level and scores.
        SetPeopleScore(score, totalScore);
        SetPeopleLevel(newLevel);

        Value value = new Value();
        value["Level"] = newLevel;
        value["Score"] = score;
        value["Total score"] = totalScore;
        Mixpanel.Track("Level up", value);
    }

    public void TrackNewBallUnlocked(string ballId, double score, double totalScore)
    {
        if (!isTrackedEvent)
            return;

        SetPeopleScore(score, totalScore);

        Value value = new Value();
        value["Ball id"] = ballId;
        value["Score"] = score;
        value["Total score"] = totalScore;
        Mixpanel.Track("New ball unlocked", value);
    }

    public void TrackAdEvent(string adEvent, string source = "")
    {
        if (!isTrackedEvent)
            return;

        // A null or empty source sends the event with no properties rather than an empty Ad
        // Source.
        if (!string.IsNullOrEmpty(source))
        {
            Value value = new Value();
            value["Ad Source"] = source;
            Mixpanel.Track(adEvent, value);
        } else
        {
            Mixpanel.Track(adEvent);
        }
    }

    public void TrackPurchase(string item)
    {
        if (!isTrackedEvent)
            return;

        Value value = new Value();
        value["Item purchased"] = item;
        Mixpanel.Track("Purchase", value);
    }
    #endregion
}

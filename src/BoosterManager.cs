/*
 * Coordinates the scene's boosters around rewarded videos. Buttons start disabled and are enabled
 * once a video is available or reported loaded. WatchRV disables them, pauses every running
 * countdown, records the launch time and shows the video; a completed view then extends the chosen
 * booster. When the video closes, the seconds spent in it are credited back to each paused
 * booster. It also saves and restores all boosters as one BoostersData record and provides the
 * time formatters the boosters display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoosterManager : MonoBehaviour {
    public static BoosterManager Instance;

    #region Fields

    /// <summary>
    /// GetBooster needs at least one entry, since it takes the index modulo the count.
    /// </summary>
    [SerializeField] private List<Booster> boosters;

    // private vars
    private System.DateTime rvStartedTime;      // Date when a RV was launched,because since RV pauses the game the DateTime wont be updated, so this lets us later calculate the time that has passed and add it to the countdown
    private Coroutine delayCoroutine;
    private Coroutine availabilityCoroutine;

    #endregion

    #region Unity API

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        // for dyanmic text
        foreach(Booster booster in boosters) {
            booster.UpdateDescription();
        }

        UpdateButtonsAvailability();
        // Each loaded video re-enables every button, and each closed video credits its elapsed
        // time to the paused boosters.
        MoPubManager.OnRewardedVideoLoadedEvent += (x) => EnableButtons();
        MoPubManager.OnRewardedVideoClosedEvent += (x) => OnRVClosed();
    }

    #endregion

    #region Methods

    public Booster GetBooster(int index) {
        // Wraps the index: with three boosters, index 4 gives boosters[1].
        return boosters[index % boosters.Count];
    }
    #endregion

    #region Methods Availability
    
    private void UpdateButtonsAvailability() {
        // Starts polling only when no poll is running, so repeated calls never stack coroutines.
        if(availabilityCoroutine == null)
            availabilityCoroutine = StartCoroutine(WaitForRVAvailable());
    }

    private void DisableButtons() {
        foreach(Booster booster in boosters) {
            booster.SetInactive();
        }
    }

    private void EnableButtons() {
        foreach(Booster booster in boosters) {
            booster.SetActive();
        }
    }

    #endregion

    #region Methods CoRoutines

    private IEnumerator WaitForRVAvailable() {
        DisableButtons();
        yield return null;  // avoid frame drop on start

        // Polled every frame until a video can be shown; the buttons stay disabled meanwhile.
        while(!VoodooSauce.IsRewardedVideoAvailable()) {
            yield return null;
        }

        EnableButtons();

        // Clearing the handle lets UpdateButtonsAvailability start a fresh poll later.
        availabilityCoroutine = null;
    }

    #endregion

    #region Methods RV

    private void DelayBoosters() {
        // Add the delay to the boosters
        System.DateTime now = System.DateTime.Now;
        foreach(Booster booster in boosters) {
            // Every booster is offered the full ad time, but Booster.AddSeconds ignores it unless
            // that booster's countdown was paused. For example, a video closed 30 seconds after
            // launch adds 30 seconds.
            booster.AddSeconds((now - rvStartedTime).TotalSeconds);
        }
    }

    private void StopCountdowns() {
        foreach(Booster booster in boosters) {
            booster.StopCountdown();
        }
    }

    public IEnumerator WatchRVDelay(Booster booster) {
        DisableButtons();

        // Buttons are already disabled, so no second tap can start another video during this short
        // wait.
        yield return new WaitForSeconds(0.1f);  // delay

        // Store the ad launch time
        rvStartedTime = System.DateTime.Now;

        // Pause the counter if actives
        StopCountdowns();

        // Only a fully watched video extends the booster; the elapsed-time credit comes separately
        // from the closed event.
        VoodooSauce.ShowRewardedVideo(complete => {
            if(complete)
                OnRVWatched(booster);
        });

        // Cleared right after the video is requested, not when it ends, so WatchRV accepts a new
        // request once this coroutine finishes.
        delayCoroutine = null;
    }


    // Used to test the booster cooldowns
    Booster currentBoosterTest;
    void OnRVWatchedTest()
    {
        OnRVClosed();
        OnRVWatched(currentBoosterTest);
    }

    void OnRVClosed() {
        // Add the delay to the boosters
        DelayBoosters();
    }

    void OnRVWatched(Booster booster) {
        booster.IncreaseBooster();
    }

    #endregion

    public void WatchRV(Booster booster) {
        if(delayCoroutine == null)
            delayCoroutine = StartCoroutine(WatchRVDelay(booster));
    }

    #region Get + Save Methods

    public BoostersData GetBoostersData() {
        var data = new BoostersData();
        foreach(Booster booster in boosters) {
            data.Data.Add(booster.GetData());
        }
        return data;
    }

    public void SaveData() {
        PlayerData.Save(GetBoostersData());
    }

    public void LoadData() {
        var data = PlayerData.Load<BoostersData>();
        // Load returns null when nothing was saved, which leaves every booster at its defaults.
        if(data != null) {
            foreach(Booster booster in boosters) {
                var boosterData = data.GetDataById(booster.Id);
                // A booster whose id has no saved entry keeps its current state.
                if(boosterData != null) {
                    booster.Load(boosterData);
                }
            }

            // All boosters load before any of them restarts, and only the ones still running with
            // time left resume counting.
            foreach(Booster booster in boosters) {
                booster.TryStart();
            }
        }
    }

    #endregion

    #region Methods helpers

    /// <summary>
    /// Builds a compact duration and drops zero parts: 3725 gives 1h2m5s, 3600 gives 1h, and 0
    /// gives 0s.
    /// </summary>
    public static string FormatHours(int seconds) {
        string text = string.Empty;
        int hours = seconds / 3600;
        seconds -= hours * 3600;
        int min = seconds / 60;
        seconds -= min * 60;
        if(hours > 0) {
            text += hours + "h";
        }
        if(min > 0) {
            text += min + "m";
        }
        if(seconds > 0) {
            text += seconds + "s";
        }
        if(text == string.Empty) {
            return "0s";
        }
        return text;
    }

    public static string FormatSeconds(int seconds, bool showHours) {
        string text = string.Empty;
        var hours = seconds / 3600;

        // Without showHours the hours are never subtracted, so minutes can pass 59. For 3725, this
        // gives 62:05, while with hours it gives 01:02:05.
        if(showHours) {
            seconds -= hours * 3600;
            if(hours < 10) {
                // Appending the int 0 adds a leading padding digit.
                text += 0;
            }
            text += hours + ":";
        }

        var min = seconds / 60;
        seconds -= min * 60;

        if(min < 10) {
            text += 0;
        }

        text += min + ":";

        if(seconds < 10) {
            text += 0;
        }

        text += seconds;

        return text;
    }
    #endregion

}

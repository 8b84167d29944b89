using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Booster : MonoBehaviour {

    #region Fields

    // references
    public BoosterBtn UI;
    
    // Variables
    public string Id;
    public string Source;
    public int Duration;
    public int SecondsMultiplier = 1;
    public int MaxDuration;
    public string DurationUnit = "s";  // ex: "s" for seconds, "min" for minutes, etc
    public bool ShowHours;

    // Events
    public UnityEvent OnBoosterStart;
    public UnityEvent OnBoosterEnd;

    // String with intructions to get data to get translatable item
    [SerializeField] private LocalizedString timeString; // Ex: MultiplierTime(i)

    // backend vars
    [SerializeField] private float multplier;
    private bool isRunning;
    private System.DateTime startedTime;
    private int totalDuration;

    private bool isActive;

    private Coroutine coroutine;
    private bool stopCountdown;

    #endregion

    #region Unity API
    
    private void Start() {
        // since its not linked to a lang table (:D)
        UI.SetName(multplier);
    }

    #endregion

    #region Description

    public string GetText(int duration) {
        return timeString.GetTranslatedItem() + ": " + duration + DurationUnit;
    }

    public void UpdateDescription() {
        UI.SetDescription(GetText(Duration));
    }

    #endregion

    #region Methods

    public bool IsBoosterActive() {
        return isRunning;
    }

    private int GetSecondsToAdd() {
        // Caps added time so the remaining countdown never exceeds MaxDuration. Ex: Duration 30,
        // MaxDuration 60, multiplier 60, 3000s left: min(1800, 3600-3000)=600 seconds added.
        return Mathf.Max(0, Mathf.Min(Duration * SecondsMultiplier, MaxDuration * SecondsMultiplier - (int)GetSecondsRemaining()));
    }

    /// <summary>
    /// Remaining time is derived from wall-clock time since startedTime, so it keeps counting down
    /// while the app is closed; clamped at zero.
    /// </summary>
    public double GetSecondsRemaining() {
        var timeSpan = System.DateTime.Now - startedTime;
        var seconds = totalDuration - timeSpan.TotalSeconds;

        if(seconds < 0) {
            seconds = 0;
        }

        return seconds;
    }

    private void UpdateTimeLeft() {
        UI.SetTimeLeft(BoosterManager.FormatSeconds((int)GetSecondsRemaining(), ShowHours));
    }

    #endregion

    #region Methods Countdown

    /// <summary>
    /// Runs the countdown; stopCountdown keeps the loop alive even at zero remaining so an ad pause
    /// cannot end the booster early.
    /// </summary>
    public IEnumerator BoosterCoroutine() {
        isRunning = true;

        // Event to external objects
        OnBoosterStart?.Invoke();

        // Countdown to show & update
        while(GetSecondsRemaining() > 0 || stopCountdown) {
            if(!stopCountdown) {
                UpdateTimeLeft();
            }
            yield return null;
        }

        // Reset the UI
        UI.SetDescription(GetText(Duration));

        // Must be cleared before SetActive so the button switches back to the boost state instead
        // of extend.
        isRunning = false;

        if(isActive) {
            SetActive();
        }

        // Zeroing totalDuration makes the next IncreaseBooster start from a fresh total rather
        // than stacking on an expired one.
        totalDuration = 0;
        coroutine = null;

        // EVENT Booster end: do this when boost has finished
        OnBoosterEnd?.Invoke();
    }

    public void IncreaseBooster() {
        // Adds to the running total, so watching again while running extends the same countdown
        // without restarting it.
        totalDuration += GetSecondsToAdd();

        // Only a stopped booster restarts its clock and coroutine; a running one just gets a
        // larger total.
        if(!isRunning) {
            startedTime = System.DateTime.Now;

            // because the IsBoosterRunning return false after the TimeLeft has reached 0 and the boost isnt deleted yet
            if(coroutine != null)
                StopCoroutine(coroutine);
            coroutine = StartCoroutine(BoosterCoroutine());
        }
    }

    // Used for delaying boosters when rvs are launched
    public void StopCountdown() {
        if(isRunning) {
            stopCountdown = true;
        }
    }

    /// <summary>
    /// Only applies while paused by StopCountdown, so the ad's elapsed time is credited back once;
    /// without a pause the call does nothing.
    /// </summary>
    public void AddSeconds(double seconds) {
        if(stopCountdown) {
            totalDuration += (int)seconds;
            stopCountdown = false; // this line or the updatetimeleft line must be there
            UpdateTimeLeft();
        }
    }

    /// <summary>
    /// After loading, resumes the countdown only if saved time is still left.
    /// </summary>
    public void TryStart() {
        if(isRunning && GetSecondsRemaining() > 0) {
            StartCoroutine(BoosterCoroutine());
        }
    }

    #endregion

    #region Methods Button Actions

    public void SetActive() {
        isActive = true;

        UI.SetActive();

        if(isRunning) {
            UI.SetExtend();
        } else {
            UI.SetBoost();
        }
    }

    public void SetInactive() {
        isActive = false;
        UI.SetInactive();
    }

    #endregion

    #region Save hooks

    /// <summary>
    /// Restores running state and start time; if parsing the stored date fails, startedTime is left
    /// at its default value.
    /// </summary>
    public void Load(BoosterData data) {
        isRunning = data.IsBoosterRunning;

        // because when boosters are stacked in the other method, the boost isnt really running but we want it to continue the countdown
        if(data.BoosterStack > 0) {
            isRunning = true;
        }

        totalDuration = data.BoosterTotalDuration;
        System.DateTime.TryParse(data.BoosterStartedTime, out startedTime);

        // Set initial state, if there is anything left, it will be restarted later; one that ran
        // out while the game was closed runs its end action (revenue back to x1)
        if(GetSecondsRemaining() == 0) {
            if(isRunning)
                OnBoosterEnd?.Invoke();
            isRunning = false;
            totalDuration = 0;
        }
    }

    /// <summary>
    /// Start time is saved as a culture-formatted string and read back with DateTime.TryParse in
    /// Load.
    /// </summary>
    public BoosterData GetData() {
        var data = new BoosterData() {
            Id = Id,
            IsBoosterRunning = isRunning,
            BoosterStartedTime = startedTime.ToString(),
            BoosterTotalDuration = totalDuration
        };

        return data;
    }

    #endregion
}

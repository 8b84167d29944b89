/*
 * Grants offline earnings. When the app pauses or quits with no reward pending, the current time
 * is stored in PlayerPrefs. On resume, the time away, capped at seven days, is multiplied by the
 * income per second and offered in a popup. The player collects it plainly or through an animated
 * doubling, and payment goes through ScoreManager.AddReward, which applies the revenue multiplier.
 * Ads also pause the app, so their shown events suppress the next offer, and the static Disabled
 * switch turns offers off entirely. A separate path pays a fixed number of seconds of income with
 * a header.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Globalization;

public class PassiveGeneration : MonoBehaviour
{
    public static PassiveGeneration Instance;

    private const int PassiveGenerationMultiplier = 2;
    private const float minimumSecondsWhileAway = 3f;
    public PassiveGenerationUI UI;

    private const string LAST_TIME_PLAYED_KEY = "LastTimePlayed";

    private bool callbackAssigned = false;
    private static bool disabledNextReward = false;
    private static bool disabled = false;

    private double _lastScore;
    private double _currentReward;

    /// <summary>
    /// rewardCollected is false while an offer is on screen, so pausing then does not move the
    /// stored time and the unclaimed period still counts on the next resume.
    /// </summary>
    private bool rewardCollected = true;
    /// <summary>
    /// Starting as paused means the first resume notice is treated as a return to the app.
    /// </summary>
    private bool isPaused = true;

    public static bool Disabled
    {
        get
        {
            return disabled;
        }
        set
        {
            Debug.Log("PGLOG: disabled = " + value);
            disabled = value;
        }
    }

    private void Awake()
    {
        UI.Hide();
        Instance = this;
    }

    private void Start()
    {
        MoPubManager.OnInterstitialShownEvent += (s) => {
            DisableNextReward();
        };

        MoPubManager.OnRewardedVideoShownEvent += (s) => {
            DisableNextReward();
        };
    }

    public static void DisableNextReward()
    {
        disabledNextReward = true;
        Debug.Log("PGLOG: DisableNextReward");
    }

    private void OnApplicationPause(bool paused)
    {
        // Repeated notices of the same state are ignored, so each pause or resume is handled once.
        if (isPaused == paused)
            return;

        Debug.Log("PGLOG: OnApplicationPause: Paused: " + paused);
        isPaused = paused;

        if (paused)
        {
            if (rewardCollected)
                SetLastTimeAsNow();
        }
        else
        {
            UI.ResetHeader();
            DisplayReward();
        }
    }

    void OnApplicationQuit()
    {
        if (rewardCollected)
            SetLastTimeAsNow();

        disabled = false;
    }

    public void DisplayReward(bool needSeconds = true)
    {
        if (!BallsManager.Instance.HasLoadedPower())
            return;

        Debug.Log("PGLOG: DisplayReward");

        if (disabled)
        {
            Debug.Log("PGLOG: Disabled");
            return;
        }

        // The skip is one-shot: the flag clears here, so only the resume right after an ad is
        // ignored.
        if (disabledNextReward)
        {
            Debug.Log("PGLOG: Was disabled once");
            disabledNextReward = false;
            return;
        }

        // An offer needs more than 3 seconds away unless needSeconds is false. A stored time in
        // the future gives negative seconds and a negative gain, which the baseGain check rejects.
        int seconds = (int)GetElapsedSecondsClamped();
        double baseGain = GetIncomePerSecond() * seconds;

        if (!needSeconds || seconds > minimumSecondsWhileAway)
        {
            if (baseGain > 0)
            {
                UI.Show(true);
                GameUIManager.Instance.SetCollectButton(false);
                rewardCollected = false;

                // Keeps the collect handlers from being added twice when an offer is shown again
                // before being collected. Both buttons remove the handlers again.
                if (!callbackAssigned)
                {
                    callbackAssigned = true;
                    UI.OnCollectClickBtn += GiveReward;
                    UI.OnDoubleCollectClickBtn += GiveDoubleReward;
                }

                // _currentReward holds the base gain. The displayed figure includes the revenue
                // multiplier, which AddReward applies again at payment, so the shown and paid
                // amounts match.
                _currentReward = baseGain;
                UI.SetRewardTextWithAnim(_currentReward * ScoreManager.Instance.GetRevenueMultiplier());
            }
        }
    }

    public void GiveReward()
    {
        callbackAssigned = false;
        UI.OnCollectClickBtn -= GiveReward;
        UI.OnDoubleCollectClickBtn -= GiveDoubleReward;

        CollectReward();
        UI.Hide();
    }

    public bool IsDisplayed()
    {
        return UI.IsDisplayed();
    }

    private void CollectReward()
    {
        rewardCollected = true;
        if (_currentReward != 0)
        {
            ScoreManager.Instance.AddReward(_currentReward);
            // Invoke by method name re-enables the collect button two seconds later, so the string
            // must match OnEndReward.
            Invoke("OnEndReward", 2f);
            _currentReward = 0;
        }
    }

    private void OnEndReward()
    {
        GameUIManager.Instance.SetCollectButton(true);
    }

    public void GiveDoubleReward()
    {
        callbackAssigned = false;
        UI.OnCollectClickBtn -= GiveReward;
        UI.OnDoubleCollectClickBtn -= GiveDoubleReward;

        StartCoroutine(DoubleGainsAnimation(1f, 1f, "Your <color=#FFD209FF>x2</color> earnings are:"));
    }

    private IEnumerator DoubleGainsAnimation(float delay, float duration, string header)
    {
        UI.HideButtons();
        UI.SetHeader(header);

        yield return new WaitForSeconds(delay);

        float seconds = 0;
        // Counts the display from the single to the doubled amount over the duration: with base 50
        // and multiplier 2 it runs from 100 to 200. The base itself is then doubled before
        // payment.
        double startAmount = _currentReward * ScoreManager.Instance.GetRevenueMultiplier();
        double endAmount = startAmount * 2;

        while (seconds < duration)
        {
            float percent = Mathf.Clamp01(seconds / duration);
            UI.SetRewardText((startAmount + (endAmount - startAmount) * percent).ToShortString());

            seconds += Time.deltaTime;
            yield return null;
        }

        _currentReward *= 2;
        UI.SetRewardText((_currentReward * ScoreManager.Instance.GetRevenueMultiplier()).ToShortString());
        yield return new WaitForSeconds(1f);
        CollectReward();
        UI.ResetHeader();
        UI.Hide();
    }

    public double GetIncomePerSecond()
    {
        // Income per second is twice the balls' total power.
        return BallsManager.Instance.GetTotalPower() * PassiveGenerationMultiplier;
    }


    public double GetGainForSeconds(int seconds)
    {
        return GetIncomePerSecond() * seconds;
    }

    private static TimeSpan GetElapsedTime()
    {
        return DateTime.Now - GetLastTime();
    }

    public static double GetElapsedSecondsClamped()
    {
        // 604800 seconds is seven days. Only the upper end is clamped.
        return Math.Min(GetElapsedTime().TotalSeconds, 604800); // Max 7days
    }

    public void SetLastTimeAsNow()
    {
        // Written and read in the invariant culture, so the time survives a change of device
        // language or date format.
        PlayerPrefs.SetString(LAST_TIME_PLAYED_KEY, DateTime.Now.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Moving the stored time ahead means that span of absence earns nothing. With 60, the first
    /// minute away gives negative seconds and no offer.
    /// </summary>
    public static void SetLastTimeAsNowPlusSeconds(float seconds)
    {
        PlayerPrefs.SetString(LAST_TIME_PLAYED_KEY, DateTime.Now.AddSeconds(seconds).ToString(CultureInfo.InvariantCulture));
    }

    private static DateTime GetLastTime()
    {
        // With no stored time the current time is used, so a first launch measures almost zero
        // seconds away.
        return DateTime.Parse(PlayerPrefs.GetString(LAST_TIME_PLAYED_KEY, DateTime.Now.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Gain for elapsedTime seconds, plus the real offline gain if includePassiveReward is set. For
    /// example, 120 seconds at 5 per second gives 600 before the revenue multiplier.
    /// </summary>
    public void DisplayRewardWithHeader(int elapsedTime, string header, bool includePassiveReward = false)
    {
        double baseGain = GetIncomePerSecond() * elapsedTime;

        if (includePassiveReward)
        {
            int actualElapsedTime = (int)GetElapsedSecondsClamped();
            double passiveGainForElapsedTime = GetIncomePerSecond() * actualElapsedTime;
            baseGain += passiveGainForElapsedTime;
        }

        UI.SetHeader(header);

        StartCoroutine(TimewarpCollect(baseGain));
    }

    /// <summary>
    /// Shows the amount, waits 4.5 seconds and pays it without waiting for a button.
    /// </summary>
    IEnumerator TimewarpCollect(double reward)
    {
        UI.Show(false);
        _currentReward = reward;
        // As in DisplayReward, the amount shown has the revenue multiplier that the payout applies.
        UI.SetRewardTextWithAnim(_currentReward * ScoreManager.Instance.GetRevenueMultiplier());

        yield return new WaitForSeconds(4.5f);

        CollectReward();
        UI.Hide();
    }
}

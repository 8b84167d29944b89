/*
 * Keeps the player's currency. score is the spendable balance, totalScore the lifetime earnings
 * and tempScore a pool earned in temp mode and paid later. Earned amounts are multiplied by the
 * sum of the revenue and permanent multipliers. Rewards are paid over a second by a coroutine that
 * raises the balance frame by frame. Every change refreshes the score texts and the balls' UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;

    [SerializeField] private bool useTempScore;

    private double score;

    private double tempScore;
    private double totalScore;
    private int revenueMultiplier;
    /// <summary>
    /// The permanent multiplier is saved as soon as it changes, so SaveData leaves it out.
    /// </summary>
    private int permanentMultiplier;

    public static event Action<int> OnMultiplierChange;

    public static bool UseTempScore
    {
        get
        {
            return Instance.useTempScore;
        }
        set
        {
            // An A/B group applied in Preload finds no ScoreManager yet; the scene's own setting stands.
            if (Instance) Instance.useTempScore = value;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
    }

    public void LoadData()
    {
        revenueMultiplier = PlayerData.GetRevenueMultiplier();
        totalScore = PlayerData.GetTotalScore();
        score = PlayerData.GetScore();
        tempScore = PlayerData.GetTempScore();
        permanentMultiplier = PlayerData.GetPermanentMultiplier();
        // Listeners hear the loaded permanent multiplier, as they do after an increase.
        if (OnMultiplierChange != null) OnMultiplierChange(permanentMultiplier);

        UpdateUI();
    }

    public int GetPermanentMultiplier()
    {
        return this.permanentMultiplier;
    }

    /// <summary>
    /// Only the spendable and temp balances reset; the lifetime total and both multipliers carry
    /// over.
    /// </summary>
    public void Restart()
    {
        this.score = 0;
        this.tempScore = 0;

        UpdateUI();
    }

    public void SaveData()
    {
        PlayerData.SaveScore(this.score);
        PlayerData.SaveTotalScore(this.totalScore);
        PlayerData.SaveTempScore(this.tempScore);
        PlayerData.SaveRevenueMultiplier(this.revenueMultiplier);
    }

    public void IncreasePermanentMultiplier(int amount)
    {
        permanentMultiplier += amount;
        PlayerData.SavePermanentMultiplier(permanentMultiplier);

        if (OnMultiplierChange != null)
            OnMultiplierChange(permanentMultiplier);
    }

    public double GetScore()
    {
        return this.score;
    }

    public double GetTotalScore()
    {
        return this.totalScore;
    }

    public int GetRevenueMultiplier()
    {
        return this.revenueMultiplier;
    }

    /// <summary>
    /// No UI refresh or save happens here; the value is persisted with SaveData.
    /// </summary>
    public void SetRevenueMultiplier(int newValue)
    {
        this.revenueMultiplier = newValue;
    }

    public void IncrementDirectScore(double amount)
    {
        this.score += amount;

        UpdateUI();
    }

    public void IncrementScore(double amount)
    {
        // The multipliers add rather than multiply: 10 with revenue 2 and permanent 1 gives 30.
        // The lifetime total always grows, and in temp mode the balance share goes to the temp
        // pool.
        amount *= this.revenueMultiplier + permanentMultiplier;
        this.totalScore += amount;

        if (UseTempScore)
        {
            this.tempScore += amount;
        }
        else
        {
            this.score += amount;
        }

        UpdateUI();
    }

    private IEnumerator RewardAnim(float duration, double amount)
    {
        // The amount comes with its multipliers applied (AddReward applies the revenue one, the
        // temp score has them already), so the amount paid is the amount shown.
        GameUIManager.Instance.SetRewardText("+" + amount.ToShortString());
        yield return new WaitForSeconds(0.5f);

        float seconds = 0;
        double reward = amount;
        double amountAdded = 0;

        // With amount 100, duration 1 and frames of 0.02 seconds, each frame pays 2 until the loop
        // ends.
        while (seconds < duration)
        {
            // Pays a per-frame share over the duration, never more than is left; the remainder is
            // added after the loop so the full amount is paid.
            double rewardPerLoop = Math.Min(Time.deltaTime / duration * amount, reward);
            reward -= rewardPerLoop;
            amountAdded += rewardPerLoop;

            // In temp mode only the balance grows, since temp earnings already reached the
            // lifetime total in IncrementScore. Otherwise the payment adds to both.
            if (UseTempScore)
            {
                this.score += rewardPerLoop;
                UpdateUI();
            }
            else
            {
                this.totalScore += rewardPerLoop;
                IncrementDirectScore(rewardPerLoop);
            }

            GameUIManager.Instance.SetRewardText("+" + reward.ToShortString());

            seconds += Time.deltaTime;
            yield return null;
        }

        GameUIManager.Instance.SetRewardText(string.Empty);

        // Frame timing can leave part unpaid: if 98 of 100 was paid in the loop, the remaining 2
        // is added here.
        double lastAmount = amount - amountAdded;
        if (lastAmount > 0)
        {
            if (UseTempScore)
            {
                this.score += lastAmount;
                UpdateUI();
            }
            else
            {
                this.totalScore += lastAmount;
                IncrementDirectScore(lastAmount);
            }
        }
    }

    public void AddReward(double amount)
    {
        // Only the revenue multiplier applies to rewards, not the permanent one.
        StartCoroutine(RewardAnim(1f, amount * this.GetRevenueMultiplier()));
    }

    public void RemoveScore(double value)
    {
        this.score -= value;
        UpdateUI();
    }

    public void CollectTempScore()
    {
        // The coroutine already holds the amount as a value, so zeroing the pool right after does
        // not change the payout.
        VoodooSauce.ShowInterstitial(null);
        StartCoroutine(RewardAnim(1f, tempScore));
        tempScore = 0;
    }

    private void UpdateUI()
    {
        GameUIManager.Instance.SetScoreText(this.score.ToShortString());

        if (UseTempScore)
            GameUIManager.Instance.SetTempScoreText(this.tempScore.ToShortString());

        BallsManager.Instance.UpdateUI();
    }
}

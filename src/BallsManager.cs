/*
 * Owns every Ball found under two scene groups, regular and prestige, and drives them together. On
 * load, each ball reads its saved state and gets an upgrade UI row. On save, each ball writes its
 * state back under its upgrade id. Speed multipliers and UI refreshes fan out to both groups.
 * Awake must run before any other member, since it fills the ball arrays once, and
 * LoadDataAndCreateUI sets the loaded flag that HasLoadedPower reports.
 */
using UnityEngine;
using System.Linq;

public class BallsManager : MonoBehaviour {
    public static BallsManager Instance;

    public GameObject BallsGroup;
    public GameObject PrestigeBallsGroup;

    public Transform PrestigeUpgradeParent;

    /// <summary>
    /// Filled once in Awake from each group's children, so balls added under the groups later are
    /// not managed.
    /// </summary>
    private Ball[] balls;
    private Ball[] prestigeBalls;

    private bool _ballsHaveBeenLoaded;

    private void Awake() {
        Instance = this;

        balls = BallsGroup.GetComponentsInChildren<Ball>();
        prestigeBalls = PrestigeBallsGroup.GetComponentsInChildren<Ball>();
        _ballsHaveBeenLoaded = false;
    }

    public void SaveData() {
        foreach(Ball ball in balls) {
            // Both groups share one key space, so an upgrade id used in both groups would let one
            // save overwrite the other.
            PlayerData.SaveBall(ball.Upgrade.data.Id, ball.GetData());
        }
        foreach(Ball ball in prestigeBalls) {
            PlayerData.SaveBall(ball.Upgrade.data.Id, ball.GetData());
        }
    }

    /// <summary>
    /// Sets the given value on every ball in both groups, regular balls first.
    /// </summary>
    public void AddPowerMultiplier(int mult) {
        foreach(Ball ball in balls)
            ball.SetSpeedMultiplier(mult);

        foreach(Ball ball in prestigeBalls)
            ball.SetSpeedMultiplier(mult);
    }

    public void RemovePowerMultiplier(int mult) {
        foreach(Ball ball in balls)
            ball.SetSpeedMultiplier(mult);

        foreach(Ball ball in prestigeBalls)
            ball.SetSpeedMultiplier(mult);
    }

    public double GetTotalPower() {
        // Adds each upgrade's current value across both groups; with no balls the result is 0.
        return balls.Sum(ball => ball.Upgrade.GetCurrentValue()) + prestigeBalls.Sum(ball => ball.Upgrade.GetCurrentValue());
    }

    public bool HasLoadedPower() {
        return _ballsHaveBeenLoaded;
    }

    public void LoadDataAndCreateUI(UpgradeUI UpgradeUIPrefab, CrossPromoInline CrossPromoUI, Transform UpgradeParent) {
        int count = 0;
        foreach(Ball ball in balls) {
            ball.LoadSave(PlayerData.GetBall(ball.Upgrade.data.Id));
            CreateUpgradeUIFor(ball, UpgradeUIPrefab, UpgradeParent);
            count++;
            // The promo row is added once, right after the second regular ball's row; with fewer
            // than two regular balls it never appears.
            if(count == 2) {
                CreateCrossPromoUI(CrossPromoUI, UpgradeParent);
            }
        }
        foreach(Ball ball in prestigeBalls) {
            ball.LoadSave(PlayerData.GetBall(ball.Upgrade.data.Id));
            // Prestige rows always go under PrestigeUpgradeParent, never under the UpgradeParent
            // argument.
            CreateUpgradeUIFor(ball, UpgradeUIPrefab, PrestigeUpgradeParent);
        }

        // Set only after both groups have loaded their saves and built their rows.
        _ballsHaveBeenLoaded = true;
        UpdateUI();
    }

    public void Restart() {
        foreach(Ball ball in balls) {
            // A null save makes each regular ball take its fresh state; prestige balls are not
            // touched here.
            ball.LoadSave(null);
            ball.Upgrade.UpdateUI();
        }
        UpdateUI();
    }

    private void CreateUpgradeUIFor(Ball ball, UpgradeUI UpgradeUIPrefab, Transform UpgradeParent) {
        var upgradeUI = Instantiate(UpgradeUIPrefab);
        // Passing false keeps the prefab's local layout instead of preserving its world position.
        upgradeUI.transform.SetParent(UpgradeParent, false);

        ball.Upgrade.SetUpgradeUI(ball.gameObject, upgradeUI, ball.GetSpriteColor());
    }

    private void CreateCrossPromoUI(CrossPromoInline crossPromoPrefab, Transform UpgradeParent) {
        var crossPromoUI = Instantiate(crossPromoPrefab);
        crossPromoUI.transform.SetParent(UpgradeParent, false);
    }

    public void UpdateUI() {
        TapManager.Instance.UpdateUI();

        foreach(Ball ball in balls) {
            ball.Upgrade.RefreshUpgradeText();
        }

        foreach (Ball ball in prestigeBalls) {
            ball.Upgrade.RefreshUpgradeText();
        }
    }
}

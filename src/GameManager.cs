/*
 * Central startup and shutdown hub. Start loads each subsystem's saved state and builds its UI,
 * and Restart resets the progression managers. Quitting or pausing the app saves every manager and
 * reschedules the revenue notifications. It also exposes the inspector-assigned GameSettings
 * through a static property.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
    public static GameManager Instance;

    /// <summary>
    /// Reads through Instance, so it works only after this object's Awake has run.
    /// </summary>
    public static GameSettings GameSettings { get { return Instance.gameSettings; } }

    [SerializeField] private GameSettings gameSettings;

    [Header("Upgrade UI")]
    [SerializeField] private UpgradeUI UpgradeUIPrefab;
    [SerializeField] private CrossPromoInline CrossPromoInlinePrefab;
    [SerializeField] private Transform UpgradeParent;

    [Header("AB Test Booster")]
    [SerializeField] private Transform boosterBtn;
    [SerializeField] private Transform boosterTab;

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Tap and ball UI are built, then the score, whose saved revenue multiplier the boosters'
    /// start or end actions then set, then the level, in this fixed order.
    /// </summary>
    private void Start() {
        TapManager.Instance.LoadDataAndCreateUI(UpgradeUIPrefab, UpgradeParent);
        BallsManager.Instance.LoadDataAndCreateUI(UpgradeUIPrefab, CrossPromoInlinePrefab, UpgradeParent);

        ScoreManager.Instance.LoadData();
        BoosterManager.Instance.LoadData();

        LevelSystem.Instance.LoadData();

        PassiveGeneration.Instance.DisplayReward(true);

        VoodooSauce.ShowBanner(null);

        // Open the main tab
        TabsManager.Instance.CloseTabs();
        // All tabs are closed before the first one opens, so only tab 0 is shown.
        TabsManager.Instance.OpenTab(0);

        // Show the app rater if the conditions are right
        VoodooSauce.TryToShowAppRater();
    }

    public static void Restart() {
        // Boosters are not reset here and keep their state.
        TapManager.Instance.Restart();
        BallsManager.Instance.Restart();
        ScoreManager.Instance.Restart();
        LevelSystem.Instance.Restart();
    }

    private void OnApplicationQuit() {
        SaveGame();
        SendNotifications();
    }

    private void SendNotifications() {
        // Pending notifications are cleared before five are scheduled again, for days 1, 3, 7, 14
        // and 30.
        NotificationManager.ClearNotifications();
        PushNotification(1);
        PushNotification(3);
        PushNotification(7);
        PushNotification(14);
        PushNotification(30);
    }

    private void PushNotification(int day) {
        var notificationTime = NotificationManager.GetNotificationTime(day);
        // Counts the seconds from now to the send time; for a time 24 hours ahead this is 86400.
        // The gain is what passive generation earns over that span.
        var seconds = (int)((notificationTime - System.DateTime.Now).TotalSeconds);

        var gain = PassiveGeneration.Instance.GetGainForSeconds(seconds);
        NotificationManager.PushRevenuNotification(gain, day);
    }

    private void OnApplicationPause(bool paused) {
        // Only going into pause saves and reschedules; resuming does nothing here.
        if(paused) {
            SaveGame();
            SendNotifications();
        }
    }

    public void SaveGame() {
        ScoreManager.Instance.SaveData();
        BallsManager.Instance.SaveData();
        BoosterManager.Instance.SaveData();
        LevelSystem.Instance.SaveData();
        TapManager.Instance.SaveData();
    }
}

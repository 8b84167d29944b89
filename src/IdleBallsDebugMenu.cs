/*
 * Fills the debug menu with labels, actions, toggles, numeric fields, and sprite and color
 * pickers. Each entry is wired to getter and setter delegates on DebugManager's sub-managers or on
 * static fields, so changes go straight into the running game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class IdleBallsDebugMenu : DebugMenu {      
    protected override void OnMenuSetup () {
        MixpanelManager.Instantiate();

        // ------------------------- QA

        CreateLabel(string.Empty, "Debug Menu", string.Empty);

        CreateAction(string.Empty, "Reset Save", string.Empty, DebugManager.ResetData);
        
        // Starts at build index 1, so the first scene in the build settings gets no entry.
        for (int i = 1; i< SceneManager.sceneCountInBuildSettings; i++)
        {
            // Copies the loop counter so each delegate loads its own scene. Capturing i directly
            // would make every entry load its final value, sceneCountInBuildSettings.
            int index = i;
            CreateAction(string.Empty, "Scene " + index, string.Empty, delegate() { SceneManager.LoadScene(index); });
        }

        // The variant list is read when this method runs, so only variants registered by then get
        // an entry. Picking one runs its callback through ApplyABTest without storing its name in
        // PlayerPrefs, unlike ForceABTest.
        foreach (var abtest in ABTestManager.Instance.GetAllABTests() ) {
            CreateAction("AB Tests", abtest.Name, string.Empty, delegate() { ABTestManager.Instance.ApplyABTest(abtest); });
        }

        // ------------------------- Ads

        CreateAction(string.Empty, "Remove Ads", string.Empty, DebugManager.AdsManager.RemoveAds);

        // ------------------------- Gameplay

        CreateNumeric("Gameplay", "Vertical Scroll", string.Empty, DebugManager.BlocksManager.GetVerticalScrollingSpeed,  DebugManager.BlocksManager.SetVerticalScrollingSpeed, false, -5f, 5f);
        CreateBool("Gameplay", "Pong Mode", string.Empty, DebugManager.GameplayManager.GetPongMode, DebugManager.GameplayManager.SetPongMode);
		CreateBool("Gameplay", "Flipper Mode", string.Empty, DebugManager.GameplayManager.GetFlipperMode, DebugManager.GameplayManager.SetFlipperMode);
        CreateBool("Gameplay", "Bottom Repeat", string.Empty, DebugManager.GetBottomRepeat, DebugManager.SetBottomRepeat);
        CreateBool("Gameplay", "Accelerometer", string.Empty, DebugManager.GetAccelerometer, DebugManager.SetAccelerometer);
        CreateAction("Level", "Regenerate Level", string.Empty, DebugManager.GameplayManager.RegenerateLevel);
        // Passes 1 and 15 as bounds and rounds each entered value to the nearest int before
        // writing the static count.
        CreateNumeric("Level", "Minimum Block Count", string.Empty, delegate() { return LevelSystem.MinBlocksCount; }, delegate(float value) { LevelSystem.MinBlocksCount = Mathf.RoundToInt(value); }, true, 1, 15);
        CreateNumeric("Level", "Maximum Block Count", string.Empty, delegate() { return LevelSystem.MaxBlocksCount; }, delegate(float value) { LevelSystem.MaxBlocksCount = Mathf.RoundToInt(value); }, true, 1, 15);

        // ------------------------- Balls

        CreateSprite("Balls", "Ball Sprite", string.Empty, DebugManager.BallsManager.GetCurrentSprite, DebugManager.BallsManager.SetSprite);
        CreateColor("Balls", "Ball Tint", string.Empty, DebugManager.BallsManager.GetCurrentColor, DebugManager.BallsManager.SetColor);
        CreateBool("Balls", "Use Global Scale", string.Empty, DebugManager.BallsManager.GetGlobalScale, DebugManager.BallsManager.SetGlobalScale);
        CreateNumeric("Balls", "Scale Multiplier", string.Empty, DebugManager.BallsManager.GetScale, DebugManager.BallsManager.SetScale, false, 0, 2);
        CreateBool("Balls", "Gravity", string.Empty, DebugManager.BallsManager.GetGravity, DebugManager.BallsManager.SetGravity);
        CreateBool("Balls", "Trails", string.Empty, DebugManager.BallsManager.GetUseTrail, DebugManager.BallsManager.SetUseTrail);
        CreateAction("Balls", "Add ball", string.Empty, DebugManager.BallsManager.AddBall);

        // ------------------------- Blocks

        CreateSprite("Blocks", "Block Sprite", "Change the blocks' sprite", DebugManager.BlocksManager.GetCurrentSprite, DebugManager.BlocksManager.SetSprite);
        CreateBool("Blocks", "Show text", "Hide the blocks' life", DebugManager.BlocksManager.GetShowText, DebugManager.BlocksManager.SetShowText);
        // Reads and writes Block.FlipperMode directly as a static flag, not through a DebugManager
        // sub-manager.
        CreateBool("Blocks", "Flipper Mode", "Balls will be ejected when colliding with blocks. Works only if gravity is enabled", delegate() { return Block.FlipperMode; }, delegate(bool value) { Block.FlipperMode = value; });
        CreateNumeric("Blocks", "Scale", "Scale of blocks - 0 is default", DebugManager.BlocksManager.GetScale, DebugManager.BlocksManager.SetScale, false, 0, 5);
        CreateBool("Blocks", "Use custom color", "Overrides the blocks' original colors", DebugManager.BlocksManager.GetUseColor, DebugManager.BlocksManager.SetUseColor);
        CreateColor("Blocks", "Custom color", "Color of blocks when custom color is enabled", DebugManager.BlocksManager.GetCurrentColor, DebugManager.BlocksManager.SetColor);
        CreateBool("Blocks", "Use custom gradient", "Overrides the blocks' original gradient (that depends on life)", DebugManager.BlocksManager.GetUseGradient, DebugManager.BlocksManager.SetUseGradient);
        CreateColor("Blocks", "Custom Gradient tint low", "Color of blocks when low life", DebugManager.BlocksManager.GetGradientLow, DebugManager.BlocksManager.SetGradientLow);
        CreateColor("Blocks", "Custom Gradient tint mid", "Color of blocks when middle life", DebugManager.BlocksManager.GetGradientMid, DebugManager.BlocksManager.SetGradientMid);
        CreateColor("Blocks", "Custom Gradient tint high", "Color of blocks when full life", DebugManager.BlocksManager.GetGradientHigh, DebugManager.BlocksManager.SetGradientHigh);
        
        // ------------------------- Ads

        CreateBool("Ads", "Sandbox Mode", "If checked, use the MoPub Test Ad Units", DebugManager.AdsManager.GetSandbox, DebugManager.AdsManager.SetSandbox);
        CreateBool("Ads", "Debug Mode", "If checked, the ad will show after it has been fetched", DebugManager.AdsManager.GetDebug, DebugManager.AdsManager.SetDebug);
        CreateAction("Ads", "Show IDFA", "(not implemented yet)", DebugManager.AdsManager.ShowIDFA);
        CreateAction("Ads", "Show Banner", "Fetch and Show a banner", DebugManager.AdsManager.ShowBanner);
        CreateAction("Ads", "Show FS", "Fetch and Show an interstitial if Debug Mode is true", DebugManager.AdsManager.ShowFS);
        CreateAction("Ads", "Show RV", "Fetch and Show a rewarded video if Debug Mode is true", DebugManager.AdsManager.ShowRV);

        // ------------------------- Cheats

        CreateAction("Cheats", "Add money", "Add 10 times your current money", DebugManager.CheatsManager.AddMoney);
        CreateAction("Cheats", "Add level", "Add 1 level", DebugManager.CheatsManager.AddLevel);
        CreateAction("Cheats", "Add level x50", "Add 50 levels", DebugManager.CheatsManager.AddLevel50);
        
        // ------------------------- Boosters

        CreateAction("Boosters", "Tap Booster", "Trigger the Tap Booster", delegate() { DebugManager.CheatsManager.IncreaseBooster(0); });
        CreateAction("Boosters", "Speed Booster", "Trigger the Speed Booster", delegate() { DebugManager.CheatsManager.IncreaseBooster(1); });
        CreateAction("Boosters", "Revenue Booster", "Trigger the Revenue Booster", delegate() { DebugManager.CheatsManager.IncreaseBooster(2); });

        // ------------------------- Notifications

        CreateAction("Notifications", "Test notification in 5s", "Send a PushNotification in 5 seconds", delegate () { NotificationManager.PushRevenuNotification(123456, System.DateTime.Now.AddSeconds(5) ); } );

        // ------------------------- UI

        CreateColor("UI", "Background Color", "Set the game's background color", delegate() { return Camera.main.backgroundColor; }, delegate(Color value) { Camera.main.backgroundColor = value; });
        // These two entries go to DebugUIManager, which shows the big gauge in place of the XP
        // bars and tints it.
        CreateBool("UI", "Big gauge", "Enable the big gauge at the top", DebugManager.UIManager.GetBigGauge, DebugManager.UIManager.SetBigGauge);
        CreateColor("UI", "Gauge color", "Set the big gauge color", DebugManager.UIManager.GetBigGaugeColor, DebugManager.UIManager.SetBigGaugeColor);

        // Does nothing when the scene has no PrestigeManager. Otherwise it calls DestroyEverything
        // with a null argument and then closes the menu.
        CreateAction(string.Empty, "Prestige", "Triggers the Prestige animation", delegate() {
            PrestigeManager prestigeManager = FindObjectOfType<PrestigeManager>();
            if(prestigeManager)
            {
                prestigeManager.DestroyEverything(null);
                ToggleMenu();
            }
        });
        CreateAction(string.Empty, "Time Warp 24h", "Advance the game by 24h", DebugManager.Timewarp24);
        CreateBool(string.Empty, "Bloom", "Enable/Disable Bloom effect for prestige balls", DebugManager.GetBloom, DebugManager.SetBloom);
    }
}

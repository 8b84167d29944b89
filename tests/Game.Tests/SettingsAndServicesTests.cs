/*
 * Plays the host's scenes through Launch, player and Relaunch, which quits and launches again on
 * the same PlayerPrefs. This checks what carries across sessions. Tests cover evening reminders
 * set on pause and quit, and settings that mute, vibrate and translate and survive a relaunch.
 * They also cover bottom-bar tabs and sliding menus, the rating prompt's daily rule and the A/B
 * group kept between launches. The older ad and store paths are read from the console log, and
 * layout pieces are checked against the camera. LeftoverPiecesTests builds pieces no scene places:
 * the post-processing material factory and wheel, and the editor's ball helper.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Reminders, settings, navigation, the rating prompt, A/B tests, the older ad and store paths and the small pieces, as a player meets them in the host's scenes.</summary>
[Collection("Engine")]
public class SettingsAndServicesTests : SceneTest
{
	const string Bar = "Canvas/BottomBar/", Settings = Bar + "Settings/";

	/// <summary>Quits the running game and starts it again on the same PlayerPrefs.</summary>
	void Relaunch()
	{
		// Quitting first runs the game's quit handling, and any errors it logs fail the test
		// before the next launch.
		Engine.Quit();
		Assert.Empty(Engine.Errors);
		Engine.Reset();
		Launch();
	}

	/// <summary>
	/// Captures what the action writes to Console.Error, where the logged lines these tests look
	/// for appear; the old writer is restored even if the action throws.
	/// </summary>
	static string Logged(Action action)
	{
		TextWriter error = Console.Error;
		var log = new StringWriter();
		Console.SetError(log);
		try { action(); }
		finally { Console.SetError(error); }
		return log.ToString();
	}

	static Button Tab(string name) => Player.Find(Bar + name + "Tab").GetComponent<Button>();

	[Fact]
	public void PauseAndQuitScheduleFiveEveningRemindersWithTheIncomeUntilThen()
	{
		Launch();
		player.Click(Rows + "UpgradeRow(Clone)#2/Buy");
		player.Run(0.5f);
		// Pause schedules five reminders; resume and quit must replace them with a new set that
		// shares no id.
		player.Command("pause");
		int[] first = AndroidNotificationCenter.Scheduled.Select(n => n.Id).ToArray();
		player.Command("resume");
		DateTime before = DateTime.Now;
		Engine.Quit();
		DateTime after = DateTime.Now;

		var scheduled = AndroidNotificationCenter.Scheduled;
		Assert.Equal(5, first.Length);
		Assert.DoesNotContain(scheduled, n => first.Contains(n.Id));
		// Fire times are 19:00 on days 1, 3, 7, 14 and 30 from today.
		Assert.Equal(new[] { 1, 3, 7, 14, 30 }.Select(d => DateTime.Today.AddDays(d).AddHours(19)), scheduled.Select(n => n.FireTime));
		double income = PassiveGeneration.Instance.GetIncomePerSecond();
		Assert.True(income > 0);
		// The expected gain is income per second times the whole seconds until firing. The quit
		// falls between before and after, so either may match.
		string Gain(DateTime fire, DateTime now) => (income * (int)(fire - now).TotalSeconds).ToShortString();
		Assert.All(scheduled, n => Assert.True(n.Text.Contains(Gain(n.FireTime, before)) || n.Text.Contains(Gain(n.FireTime, after)), n.Text));
	}

	[Fact]
	public void SettingsMuteVibrateTranslateAndOpenThePrivacySettings()
	{
		void OpenSettings()
		{
			player.Click(Bar + "SettingsTab");
			player.Run(0.1f);
		}
		// The French system language is set before the first launch reads it; the finally block
		// restores English.
		Application.systemLanguage = SystemLanguage.French;
		try
		{
			Launch();
			OpenSettings();
			Assert.Equal(("Réglages", "Son", "Couper", "Niveau 1"), (Text(Settings + "Title"), Text(Settings + "SoundTitle"), Text(Settings + "Mute/Text"), Text("Canvas/TopBarCollect/Level")));
			AudioSource click = Tab("Shop").GetComponent<AudioSource>();
			player.Click(Settings + "Mute");
			// Mute silences the tab click sound and relabels the button.
			Assert.Equal((0f, "Activer"), (click.volume, Text(Settings + "Mute/Text")));

			var haptics = iOSHapticFeedback.Instance.Triggered;
			int count = haptics.Count;
			Vector3 at = Blocks()[0].transform.position;
			string tap = FormattableString.Invariant($"touch {at.x} {at.y} 0");
			player.Command(tap);
			player.Run(0.1f);
			// One haptic per tap while vibrations are on; after the toggle the next tap adds none.
			Assert.Equal(count + 1, haptics.Count);
			player.Click(Settings + "Vibrations");
			player.Command(tap);
			player.Run(0.1f);
			Assert.Equal((count + 1, "Enable"), (haptics.Count, Text(Settings + "Vibrations/Text")));

			// German has no texts, so English shows after the relaunch, while the muted and
			// vibration-off states carry over.
			Application.systemLanguage = SystemLanguage.German;
			Relaunch();
			OpenSettings();
			click = Tab("Shop").GetComponent<AudioSource>();
			Assert.Equal(("Settings", "Turn on", 0f, "Enable"), (Text(Settings + "Title"), Text(Settings + "Mute/Text"), click.volume, Text(Settings + "Vibrations/Text")));
			player.Click(Settings + "Mute");
			// Unmuting restores volume 1 both on the tab and on the Mute button's own source.
			Assert.Equal((1f, 1f, "Turn off"), (click.volume, Player.Find(Settings + "Mute").GetComponent<AudioSource>().volume, Text(Settings + "Mute/Text")));
			Assert.Contains("GDPR settings shown", Logged(() => player.Click(Settings + "Privacy")));
		}
		finally { Application.systemLanguage = SystemLanguage.English; }
	}

	[Fact]
	public void TabsOpenOneAtATimeTheBoosterGlowEndsOnceAndNavBarMenusSlide()
	{
		Launch();
		player.Click(Bar + "ShopTab");
		Assert.NotNull(Player.Find(Bar + "Shop"));
		Assert.Null(Player.Find(Bar + "Upgrades"));
		// The open tab's button is disabled and the others are enabled.
		Assert.Equal((false, true), (Tab("Shop").interactable, Tab("Upgrades").interactable));

		Image booster = Tab("Boosters").GetComponent<Image>();
		// The booster tab glows only after the third cleared level; opening it clears the glow and
		// stores BoosterTutorialWatched.
		ClearLevel(1f);
		ClearLevel(1f);
		Assert.NotEqual(new Color(1f, 0.8f, 0f), booster.color);
		ClearLevel(1f);
		Assert.Equal(new Color(1f, 0.8f, 0f), booster.color);
		player.Click(Bar + "BoostersTab");
		Assert.Equal(Color.white, booster.color);
		Assert.True(PlayerPrefs.HasKey("BoosterTutorialWatched"));

		UnityEngine.SceneManagement.SceneManager.LoadScene(2);
		player.Run(1f);
		Assert.Null(Object.FindObjectOfType<BoosterTutorial>());
		var shop = (RectTransform)Player.Find(Bar + "Shop").transform;
		// Scene 2 keeps the menus out of view at y -1920. A tab click slides one in over about
		// half a second to y 49, and switching slides it back and deactivates it.
		Assert.Equal(-1920f, shop.anchoredPosition.y);
		player.Click(Bar + "ShopTab");
		player.Run(0.25f);
		Assert.InRange(shop.anchoredPosition.y, -1900f, 0f);
		player.Run(0.3f);
		Assert.Equal((49f, false, true), (shop.anchoredPosition.y, Tab("Shop").interactable, Tab("Upgrades").interactable));
		player.Click(Bar + "UpgradesTab");
		player.Run(0.6f);
		Assert.Equal((-1920f, false), (shop.anchoredPosition.y, shop.gameObject.activeSelf));
		Assert.Equal((true, false), (Tab("Shop").interactable, Tab("Upgrades").interactable));
	}

	[Fact]
	public void TheRatingPromptShowsOnceADayAfterTheFirstLaunch()
	{
		Launch();
		CanvasGroup prompt = Player.Find("Canvas/Notation").GetComponent<CanvasGroup>();
		player.Run(6f);
		// For the first six seconds of a first launch the prompt stays hidden and its stars cannot
		// be pressed.
		Assert.Equal(0f, prompt.alpha);
		Assert.EndsWith("cannot be pressed", player.Click("Canvas/Notation/Star5"));
		// Setting the timer a day back makes the prompt appear within 1.1 seconds.
		Set(NotationManager.Instance, "notationTimer", DateTime.Now.AddDays(-1));
		player.Run(1.1f);
		Assert.Equal(1f, prompt.alpha);
		player.Click("Canvas/Notation/Star4");
		player.Run(1.1f);
		// Four stars hides the prompt and opens playStoreLink.
		Assert.Equal((0f, Get<string>(NotationManager.Instance, "playStoreLink")), (prompt.alpha, Application.lastURL));

		Relaunch();
		player.Run(5f);
		// After a relaunch the prompt stays hidden for at least five seconds.
		Assert.Equal(0f, Player.Find("Canvas/Notation").GetComponent<CanvasGroup>().alpha);
	}

	[Fact]
	public void TheABGroupIsDrawnOnceKeptAndAppliedAtLaunchAndLevelsAreTracked()
	{
		// Deleting the stored group forces a draw at this launch, and its single design event
		// names the group.
		PlayerPrefs.DeleteKey("CurrentABTest");
		GameAnalyticsSDK.GameAnalytics.DesignEvents.Clear();
		Launch();
		string group = PlayerPrefs.GetString("CurrentABTest");
		Assert.Equal(new[] { "AB Test:" + group }, GameAnalyticsSDK.GameAnalytics.DesignEvents);
		VoodooSauce.TrackedEvents.Clear();
		ClearLevel(1f);
		// Clearing level 1 sends one "Level Achieved" event with a Level Number of 1.
		Assert.Equal(("Level Achieved", 1), (VoodooSauce.TrackedEvents.Single().Name, (int)VoodooSauce.TrackedEvents.Single().Properties["Level Number"]));

		Relaunch();
		Assert.Equal(group, PlayerPrefs.GetString("CurrentABTest"));
		// The kept group is not reported a second time on relaunch.
		Assert.Single(GameAnalyticsSDK.GameAnalytics.DesignEvents);

		foreach (string stored in new[] { "Menus", "Control" })
		{
			PlayerPrefs.SetString("CurrentABTest", stored);
			mixpanel.Mixpanel.Calls.Clear();
			Relaunch();
			// Menus starts in scene 2 and other groups in scene 1; only Control turns on
			// UseTempScore.
			Assert.Equal((stored == "Menus" ? 2 : 1, stored == "Control"), (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex, ScoreManager.UseTempScore));
			Assert.Contains("Track App launched", mixpanel.Mixpanel.Calls);
		}
	}

	[Fact]
	public void OlderPathsLoadTheAdUnitsInSceneZeroAndTheStoreNeverTakesPayment()
	{
		// The static store state is cleared so that this launch's initialisation is the one
		// logged.
		Set(typeof(InAppManager), "m_StoreController", null);
		Set(typeof(InAppManager), "m_StoreExtensionProvider", null);
		string log = Logged(() => Launch());
		Assert.Contains("[MoPub] rewarded video plugins: rewarded-unit", log);
		Assert.Contains("[MoPub] interstitial plugins: interstitial-unit", log);
		Assert.Contains("OnInitialized: PASS", log);
		InAppManager store = InAppManager.Instance;
		// Both managers live on the object named Preload.
		Assert.Equal(("Preload", "Preload"), (AdManager.Instance.name, store.name));

		Assert.Equal(("$2.99", "$0.99"), (store.GetProductPrice(), store.GetCurrencyPrice(0)));
		// Every purchase here fails as PaymentDeclined and restoring is unsupported, so nothing is
		// granted.
		log = Logged(() => { store.BuyNoAds(); store.BuyCurrency(0); store.RestorePurchases(); });
		Assert.Contains("'" + InAppManager.kProductIDNoAds + "', PurchaseFailureReason: PaymentDeclined", log);
		Assert.Contains("'" + store.currencyProductIDs[0] + "', PurchaseFailureReason: PaymentDeclined", log);
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log);
		Assert.False(InAppManager.HasPurchasedNoAds || PlayerPrefs.HasKey("HasPurchasedNoAds"));
		Assert.Equal(0, Currency);
	}

	[Fact]
	public void SmallPiecesFitTheCameraShowAndRemoveThemselves()
	{
		// Loading scene 1 directly, after the scenes are registered, still ends with Preload
		// present.
		Scenes.Register();
		Engine.LoadScene(1);
		player.Run(1.5f);
		Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(Object.FindObjectOfType<Misc.Preload>());

		// Sizes are checked against a view h units high with a 1080 by 1920 aspect, so w = h ×
		// 1080 / 1920.
		float h = 11.76f, w = h * 1080 / 1920;
		void Near(float x, float y, Vector2 actual) { Assert.Equal(x, actual.x, 0.001f); Assert.Equal(y, actual.y, 0.001f); }
		BoxCollider2D Wall(string name) => Player.Find("@Borders_New/" + name).GetComponent<BoxCollider2D>();
		Near(w, h * 0.1f, Wall("Top").size);
		Near(0, h * 0.45f, Wall("Top").offset);
		Near(w, h * 0.3375f, Wall("Bot").size);
		// -(w + 1) / 2 puts the left wall's centre half a unit past the left edge at -w/2.
		Near(-(w + 1) / 2, 0, Wall("Left").offset);
		Near(w, h * 1080 / 1920, Wall("BlockZone").size);
		Near(0, 1.3965f, Wall("BlockZone").offset);
		Near(w, 6.7f, Player.Find("GameObjects/TapZone").GetComponent<BoxCollider2D>().size);
		Near(0, 648, ((RectTransform)Player.Find(Bar.TrimEnd('/')).transform).sizeDelta);
		Near(0, -192, ((RectTransform)Player.Find("Canvas/GameScreen").transform).anchoredPosition);
		Border bottom = null;
		Engine.Build(() => { bottom = New<Border>(); bottom.IsVertical = bottom.IsInverted = true; });
		// An inverted vertical border sits 2.5 units under the bottom edge at -h/2.
		Near(0, -(h / 2 + 2.5f), bottom.transform.position);
		Near(w, 5, bottom.transform.localScale);
		// Show reports the frame rate, which must be 60 fps.
		Assert.Contains("(60 fps)", player.Show());

		const string Promo = Rows + "CrossPromoRow(Clone)/Game";
		Assert.Equal("Sample Game", Text(Promo));
		var promoted = VoodooSauce.CrossPromoAssets.ToList();
		// Reachability drops and returns for 2.1 seconds each, so the promo row sees a reconnect.
		void Reconnect()
		{
			Application.internetReachability = NetworkReachability.NotReachable;
			player.Run(2.1f);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			player.Run(2.1f);
		}
		// With the promo list empty during the reconnect the row removes itself; with the list
		// restored, the next reconnect brings it back.
		VoodooSauce.CrossPromoAssets.Clear();
		try { Reconnect(); }
		finally { VoodooSauce.CrossPromoAssets.AddRange(promoted); }
		Assert.Null(Player.Find(Promo));
		Reconnect();
		Assert.Equal("Sample Game", Text(Promo));

		double score = ScoreManager.Instance.GetTotalScore();
		// A reward of 500 is shown, added to the total on OK, and the alert fades to 0.
		NewVersionAlertUI.Instance.Display(500);
		player.Run(1.1f);
		Assert.Equal("500", Text("Canvas/NewVersionAlert/Reward"));
		player.Click("Canvas/NewVersionAlert/OK");
		Assert.Equal(score + 500, ScoreManager.Instance.GetTotalScore());
		Assert.Equal(0f, Player.Find("Canvas/NewVersionAlert").GetComponent<CanvasGroup>().alpha);

		TouchEffect touch = null;
		FloatText floating = null;
		TempObject temp = null;
		Engine.Build(() =>
		{
			touch = New<TouchEffect>();
			touch.Duration = 0.5f;
			touch.gameObject.AddComponent<SpriteRenderer>();
			floating = New<FloatText>();
			Set(floating, "text", floating.gameObject.AddComponent<TextMeshPro>());
			Set(floating, "duration", 1f);
			Set(floating, "speed", 2f);
			temp = New<TempObject>();
			temp.Duration = 0.3f;
			temp.DestroyOnStart = true;
		});
		// Halfway through its 1 second life the float text is half faded and 1 unit up at speed 2.
		player.Run(0.5f);
		Assert.Equal(0.5f, floating.GetComponent<TextMeshPro>().alpha, 1);
		Assert.Equal(1f, floating.transform.position.y, 1);
		player.Run(0.6f);
		// After 1.1 seconds all three have removed themselves: the touch after 0.5 seconds, the
		// temp object after 0.3 and the float text after 1.
		Assert.False(touch || floating || temp);
	}
}

/// <summary>The post-processing leftovers and the editor's ball helper: pieces no scene places, built directly.</summary>
[Collection("Engine")]
public class LeftoverPiecesTests : EngineTest
{
	[Fact]
	public void MaterialFactoryCachesPerShaderAndTheWheelSpinsWithTheArrowKeys()
	{
		// The bloom shader name is registered so the factory can load it; a name that is not
		// registered makes Get throw.
		Shader.known.Add("Hidden/Post FX/Bloom");
		var factory = new MaterialFactory();
		Material bloom = factory.Get("Hidden/Post FX/Bloom");
		Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
		Assert.Equal("PostFX - Bloom", bloom.name);
		Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Nothing"));
		// Dispose destroys the cached materials, and one frame later the bloom material reads as
		// destroyed.
		factory.Dispose();
		Step(0.02f);
		Assert.False(bloom);

		var motion = new Material(null);
		Engine.Build(() =>
		{
			var wheel = New<ExampleWheelController>();
			wheel.gameObject.AddComponent<Rigidbody>();
			wheel.acceleration = 100;
			wheel.motionVectorRenderer = wheel.gameObject.AddComponent<Renderer>();
			wheel.motionVectorRenderer.material = motion;
		});
		int amount = Shader.PropertyToID("_MotionAmount");
		// With UpArrow held the motion amount reaches 0.1 after 0.1 seconds and stops at 0.25;
		// DownArrow drives it to -0.25.
		Engine.SetInput(null, Vector3.zero, false, new[] { KeyCode.UpArrow });
		Step(0.1f);
		Assert.Equal(0.1f, motion.GetFloat(amount), 3);
		Step(0.5f);
		Assert.Equal(0.25f, motion.GetFloat(amount));
		Engine.SetInput(null, Vector3.zero, false, new[] { KeyCode.DownArrow });
		Step(1.2f);
		Assert.Equal(-0.25f, motion.GetFloat(amount));
	}

	[Fact]
	public void BallSetupHelperWritesGeometricCostsAndPowersFromTheBallOffset()
	{
		var root = new GameObject("Upgrades");
		root.SetActive(false);
		BallSetupHelper helper = root.AddComponent<BallSetupHelper>();
		T Child<T>() where T : Component
		{
			var child = new GameObject(typeof(T).Name);
			child.transform.SetParent(root.transform);
			return child.AddComponent<T>();
		}
		// Every upgrade starts at cost 7 and value 3, so the ones the helper rewrites stand out.
		Child<Tap>().Upgrade = new Upgrade { data = Data(7, baseValue: 3) };
		for (int i = 0; i < 3; i++) Child<Ball>().Upgrade = new Upgrade { data = Data(7, baseValue: 3) };
		(helper.BaseCost, helper.CostMultiplier, helper.BasePower, helper.PowerMultiplier, helper.BallOffset, helper.LevelOffset) = (10, 2, 1, 3, 2, 1);

		// The tap and the first ball keep 7 and 3. The later balls get costs 20 and 40, doubling
		// with CostMultiplier 2, and only the last ball's power changes, to 9.
		helper.SetupCost();
		helper.SetupPower();
		var data = root.GetComponentsInChildren<Ball>(true).Select(b => b.Upgrade.data).Prepend(root.GetComponentInChildren<Tap>(true).Upgrade.data);
		Assert.Equal(new double[] { 7, 7, 20, 40 }, data.Select(d => d.BaseCost));
		Assert.Equal(new double[] { 3, 3, 3, 9 }, data.Select(d => d.BaseValue));
	}
}

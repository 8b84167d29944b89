/*
 * Plays the economy in launched scenes through the player's clicks and commands and reads the
 * results from the UI and the managers: buying upgrades, collecting the temp score, prestige,
 * boosters across relaunches, offline earnings on launch and resume, and the shop. Engine.Quit,
 * Engine.Reset and Launch close and reopen the game, and Away backdates LastTimePlayed in between,
 * so only saved state and elapsed time carry over. Store purchases go to the stub, which declines
 * them, so the tests call the purchase delegate directly to complete one.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Upgrades, collect, prestige, boosters, offline earnings and the shop in the host's scenes, driven by its commands.</summary>
[Collection("Engine")]
public class EconomyTests : SceneTest
{
	/// <summary>
	/// Sibling rows share one name: the first has no suffix and #n picks the n-th, as Items shows.
	/// The first upgrade row is the tap, #2 the first ball and #3 the second ball.
	/// </summary>
	const string Ball1 = Rows + "UpgradeRow(Clone)#2/", Popup = "Canvas/PassiveGeneration/", Shop = "Canvas/BottomBar/Shop/", Items = Shop + "Content/ShopItem(Clone)";

	/// <summary>
	/// Buy buttons carry TextMeshPro text rather than UI Text, so they need this reader.
	/// </summary>
	static string Tmp(string path) => Player.Find(path).GetComponent<TMPro.TMP_Text>().text;
	static bool Pressable(string path) => Player.Find(path).GetComponent<Selectable>().interactable;
	/// <summary>
	/// Single throws when no ball, or more than one, carries the id.
	/// </summary>
	static Ball BallOf(string id) => UnityEngine.Object.FindObjectsOfType<Ball>().Single(b => b.Upgrade.data.Id == id);
	static Booster BoosterOf(string id) => UnityEngine.Object.FindObjectsOfType<Booster>().Single(b => b.Id == id);
	static double Score => ScoreManager.Instance.GetScore();
	/// <summary>
	/// Backdating the last play time by the given seconds makes the next launch or resume see that
	/// long an absence.
	/// </summary>
	static void Away(double seconds) => PlayerPrefs.SetString("LastTimePlayed", DateTime.Now.AddSeconds(-seconds).ToString());

	[Fact]
	public void HoldingABuyButtonBuysWhileTheScoreAllowsAndABallGrowsFromTheCentre()
	{
		Launch();
		const string tap = Rows + "UpgradeRow(Clone)/";
		Image arrow = Player.Find(Ball1 + "UpgradeIcon").GetComponent<Image>();
		Assert.Equal("Buy your first ball!", Text(Ball1 + "Tutorial/Text"));
		// Before the first purchase the row shows the unlock icon, a cost of 0 and no level.
		Assert.Equal(("unlock", "0", ""), (arrow.sprite.name, Tmp(Ball1 + "Buy/Text"), Text(Ball1 + "Level")));
		Assert.False(Pressable(tap + "Buy"));
		// A template with the current and next value slots also serves locked rows.
		Set(Player.Find(Rows + "UpgradeRow(Clone)#3").GetComponent<UpgradeUI>(), "standardCostBtnText", "{0}\n{1} > {2}");
		BallOf("ball2").Upgrade.UpdateUI();
		// 100 is the cost; 0 and 8 are the current and next values.
		Assert.Equal("100\n0 > 8", Tmp(Rows + "UpgradeRow(Clone)#3/Buy/Text"));

		Assert.Null(player.Click(Ball1 + "Buy"));
		Ball ball = BallOf("ball1");
		// The ball appears at (0, 1.4) with scale 0 and is kinematic while it grows.
		Assert.Equal((0f, 1.4f, 0f), (ball.transform.position.x, ball.transform.position.y, ball.transform.localScale.x));
		Assert.True(ball.GetComponent<Rigidbody2D>().isKinematic);
		player.Run(0.1f);
		Assert.InRange(ball.transform.localScale.x, 0.01f, 0.29f);
		player.Run(0.5f);
		// By 0.6 s it has grown to 0.3 and then moves at speed 5.
		Assert.Equal(0.3f, ball.transform.localScale.x, 3);
		Assert.Equal(5f, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
		Assert.Null(Player.Find(Ball1 + "Tutorial"));
		Assert.Equal(("arrow", "14", "Lvl 1"), (arrow.sprite.name, Tmp(Ball1 + "Buy/Text"), Text(Ball1 + "Level")));

		ScoreManager.Instance.IncrementDirectScore(20);
		Assert.True(Pressable(tap + "Buy"));
		Assert.Null(player.Click(tap + "Buy", 1.2f));
		player.Run(1.3f);
		// Holding for 1.2 s buys tap levels 2 to 4 at 5 × 1.15^k for k = 1 to 3: 5.75 + 6.6125 +
		// 7.604375 = 19.966875, which leaves about 0.033. The next level costs 5 × 1.15^4 ≈ 8.745,
		// shown as 9, so buying stops.
		Assert.Equal(20 - 5 * Enumerable.Range(1, 3).Sum(k => Math.Pow(1.15f, k)), Score, 6);
		Assert.Equal(("Lvl 4", "4", "9"), (Text(tap + "Level"), Text(tap + "Value"), Tmp(tap + "Buy/Text")));
		Assert.False(Pressable(tap + "Buy"));
		// When a row cannot be afforded, its icon is greyed to 0.5.
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Player.Find(tap + "UpgradeIcon").GetComponent<Image>().color);
	}

	[Fact]
	public void CollectMovesTheTempScoreIntoTheScoreOverASecondThenRests()
	{
		Launch();
		int interstitials = 0;
		Action<string> count = _ => interstitials++;
		// Counting starts just before Collect and ends just after, so exactly one interstitial is
		// tied to this click.
		MoPubManager.OnInterstitialShownEvent += count;
		ScoreManager.Instance.IncrementScore(10);
		Assert.Equal("10", Text("Canvas/TopBarCollect/TempScore"));
		Assert.Null(player.Click("Canvas/TopBarCollect/Collect"));
		MoPubManager.OnInterstitialShownEvent -= count;
		Assert.Equal(1, interstitials);

		player.Run(1f);
		// After 1 s only part of the 10 has arrived, and the temp display already reads 0. After
		// 1.6 s all of it has.
		Assert.InRange(Score, 1, 9);
		Assert.Equal("0", Text("Canvas/TopBarCollect/TempScore"));
		player.Run(0.6f);
		Assert.Equal(10, Score, 6);
		ScoreManager.Instance.IncrementScore(3);
		player.Run(3.2f);
		// 3.2 s after the collect the button still refuses clicks, and by 3.5 s it accepts them
		// again.
		Assert.EndsWith("cannot be pressed", player.Click("Canvas/TopBarCollect/Collect"));
		player.Run(0.3f);
		Assert.True(Pressable("Canvas/TopBarCollect/Collect"));

		// Under revenue x2 the temp score gathers doubled, and collect pays what it shows.
		ScoreManager.Instance.SetRevenueMultiplier(2);
		ScoreManager.Instance.IncrementScore(5);
		// The 3 left over plus 5 × 2 gives 13.
		Assert.Equal("13", Text("Canvas/TopBarCollect/TempScore"));
		player.Click("Canvas/TopBarCollect/Collect");
		player.Run(1.6f);
		// The earlier 10 plus 13 gives 23.
		Assert.Equal(23, Score, 6);
	}

	[Fact]
	public void PrestigeAtItsLevelAsksThenRestartsTheRunAndKeepsThePrestigeBall()
	{
		Launch();
		player.Click(Ball1 + "Buy");
		TapManager.Instance.Tap.Upgrade.SetLevel(3);
		ScoreManager.Instance.IncrementDirectScore(500);
		ScoreManager.Instance.IncrementScore(7);
		BoosterOf("revenue").IncreaseBooster();
		player.Click("Canvas/BottomBar/PrestigeTab");
		player.Run(0.3f);
		const string row = "Canvas/BottomBar/Prestige/UpgradeRow(Clone)/";
		Assert.Equal("Lvl 3", Tmp(row + "Buy/Text"));
		Assert.False(Pressable(row + "Buy"));
		player.Click(row + "Buy");
		// Below the required level the button is disabled and opens no warning.
		Assert.False(WarningScreen.IsOpened());

		LevelSystem.Instance.AddLevel(2);
		Assert.True(Pressable(row + "Buy"));
		player.Click(row + "Buy");
		Assert.Equal("Prestige resets your progress. Continue?", Text("Canvas/WarningScreen/Text"));
		Assert.Null(player.Click("Canvas/WarningScreen/Cancel"));
		player.Run(0.6f);
		Assert.False(WarningScreen.IsOpened());
		// Cancel changes nothing: the score stays at 500, the prestige ball stays at -1 (not
		// bought, as ball1 after the reset) and the level index stays at 2.
		Assert.Equal((500.0, -1, 2), (Score, BallOf("prestige1").Upgrade.GetCurrentLevel(), LevelSystem.Instance.GetCurrentLevel()));

		player.Click(row + "Buy");
		Assert.Null(player.Click("Canvas/WarningScreen/Continue"));
		Block[] blocks = Blocks();
		var particles = Player.Find("GameObjects/PrestigeManager/PrestigeParticles").GetComponent<ParticleSystem>();
		player.Run(3.8f);
		Assert.All(blocks, b => Assert.True(b == null));
		// By 3.8 s the blocks are destroyed while the score is still 500, the particles are
		// playing and the Upgrades tab is locked.
		Assert.Equal((500.0, true, false), (Score, particles.isPlaying, Pressable("Canvas/BottomBar/UpgradesTab")));
		player.Run(0.25f);
		// By 4.05 s the run has restarted at Level 1 with the score, the temp score and the tap
		// level at 0 and ball1 unbought.
		Assert.Equal((0.0, "0", 0, -1, "Level 1"), (Score, Text("Canvas/TopBarCollect/TempScore"), TapManager.Instance.Tap.Upgrade.GetCurrentLevel(),
			BallOf("ball1").Upgrade.GetCurrentLevel(), Text("Canvas/TopBarCollect/Level")));
		// The prestige buys one level of the first prestige ball and leaves the second unbought.
		Assert.Equal((0, -1), (BallOf("prestige1").Upgrade.GetCurrentLevel(), BallOf("prestige2").Upgrade.GetCurrentLevel()));
		// An active revenue booster survives the prestige.
		Assert.True(BoosterOf("revenue").IsBoosterActive() && ScoreManager.Instance.GetRevenueMultiplier() == 2);
		Assert.NotNull(Player.Find(Ball1 + "Tutorial"));
		Assert.NotEmpty(Blocks());
		Assert.False(particles.isPlaying);
		player.Run(1f);
		Assert.Equal(6f, BallOf("prestige1").GetComponent<Rigidbody2D>().velocity.magnitude, 1);
	}

	[Fact]
	public void BoostersStartAfterAVideoExtendToTheirMaximumSurviveARelaunchAndEnd()
	{
		Launch();
		player.Click(Ball1 + "Buy");
		player.Click("Canvas/BottomBar/BoostersTab");
		const string tapRow = "Canvas/BottomBar/Boosters/TapBooster/";
		player.Step(Player.FrameTime);
		// On the first frame the booster is unavailable. It reads Boost after 0.1 s.
		Assert.Equal(("Unavailable", false), (Text(tapRow + "Watch/Text"), Pressable(tapRow + "Watch")));
		player.Run(0.1f);
		Assert.Equal(("Boost", "Duration: 30min", "Tap x2"), (Text(tapRow + "Watch/Text"), Text(tapRow + "Desc"), Text(tapRow + "Name")));

		var scales = Blocks().ToDictionary(b => b, b => b.transform.localScale.x);
		foreach (string kind in new[] { "Tap", "Speed", "Revenue" })
		{
			Assert.Null(player.Click("Canvas/BottomBar/Boosters/" + kind + "Booster/Watch"));
			player.Run(0.2f);
		}
		// At least one block grows by more than 2% under the tap booster.
		Assert.Contains(scales, s => s.Key.transform.localScale.x > s.Value * 1.02f);
		// Each booster is checked at the given factor: the tap value, the ball speed (5 × factor)
		// and the revenue multiplier.
		void Boosted(int factor)
		{
			Assert.Equal(factor == 2, TapManager.TapFeverOn);
			Assert.Equal(factor, TapManager.Instance.Tap.Upgrade.GetCurrentValue());
			Assert.Equal(5f * factor, BallOf("ball1").GetComponent<Rigidbody2D>().velocity.magnitude, 1);
			Assert.Equal(factor, ScoreManager.Instance.GetRevenueMultiplier());
		}
		Boosted(2);
		Assert.Equal("Extend", Text(tapRow + "Watch/Text"));
		// About 0.6 s after starting, 29:5x of the 30 minutes remain.
		Assert.StartsWith("29:5", Text(tapRow + "Desc"));
		for (int i = 0; i < 4; i++)
		{
			player.Click(tapRow + "Watch");
			player.Run(0.2f);
		}
		// Four more extends of 30 minutes would pass 120 minutes, so the time pins at the 120:00
		// maximum.
		Assert.Equal("120:00", Text(tapRow + "Desc"));

		Engine.Pause(true);
		Assert.Empty(Engine.Errors);
		Engine.Reset();
		// Pause, then a check that no errors were logged, then a reset and a relaunch: the
		// boosters are still active afterwards.
		Launch(1f);
		Assert.True(BoosterOf("tap").IsBoosterActive());
		Boosted(2);
		foreach (Booster booster in UnityEngine.Object.FindObjectsOfType<Booster>()) Set(booster, "startedTime", DateTime.Now.AddHours(-3));
		// Three hours exceed the 120-minute maximum, so every booster ends within 0.1 s.
		player.Run(0.1f);
		Boosted(1);
		player.Click("Canvas/BottomBar/BoostersTab");
		player.Run(0.1f);
		Assert.Equal(("Boost", "Duration: 30min"), (Text(tapRow + "Watch/Text"), Text(tapRow + "Desc")));

		// One that runs out while the game is closed ends at the next launch.
		Assert.Null(player.Click("Canvas/BottomBar/Boosters/RevenueBooster/Watch"));
		player.Run(0.2f);
		Assert.Equal(2, ScoreManager.Instance.GetRevenueMultiplier());
		Set(BoosterOf("revenue"), "startedTime", DateTime.Now.AddHours(-3));
		Engine.Quit();
		Engine.Reset();
		Launch(1f);
		Assert.Equal(1, ScoreManager.Instance.GetRevenueMultiplier());
	}

	[Fact]
	public void OfflineEarningsPopUpOnRelaunchAndResumeAndPayOnceOrTwice()
	{
		Launch();
		player.Click(Ball1 + "Buy");
		Engine.Quit();
		Engine.Reset();
		Away(10 * 86400);
		Launch(1f);
		string week = (2 * 604800.0).ToShortString();
		// The reward counts up, so for about 2 s it differs from the final value and Collect is
		// hidden.
		Assert.NotEqual(week, Text(Popup + "Reward"));
		Assert.Null(Player.Find(Popup + "Collect"));
		player.Run(2.1f);
		// Ten days away pays 2 × 604800, the same as seven days.
		Assert.Equal((week, "While you were away"), (Text(Popup + "Reward"), Text(Popup + "Header")));
		Assert.Null(player.Click(Popup + "Collect"));
		player.Run(1.6f);
		Assert.Null(Player.Find("Canvas/PassiveGeneration"));
		Assert.Equal(2 * 604800, Score, 6);

		void Resume(double away)
		{
			player.Command("pause");
			Away(away);
			player.Command("resume");
			player.Run(0.1f);
		}
		// The popup's Collect showed an interstitial, which paused and resumed the app itself: this return pays.
		Resume(100);
		player.Run(3f);
		// 100 s away pays 200.
		Assert.Equal("200", Text(Popup + "Reward"));
		Assert.Null(player.Click(Popup + "Collect"));
		player.Run(1.6f);
		var store = UnityEngine.Object.FindObjectOfType<IdleBallsPurchaseDelegate>();
		store.OnPurchaseInitiated();
		Resume(100);
		// No popup appears on a resume while a store purchase is in progress.
		Assert.Null(Player.Find("Canvas/PassiveGeneration"));
		store.OnPurchaseFailure("com.example.game.iap.currency1", UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined);
		Resume(2);
		// Once the purchase has failed, an absence of 2 s still brings no popup.
		Assert.Null(Player.Find("Canvas/PassiveGeneration"));

		Resume(10 * 86400);
		player.Run(3f);
		Assert.Equal((week, "Collect x2"), (Text(Popup + "Reward"), Text(Popup + "DoubleCollect/Text")));
		Assert.Null(player.Click(Popup + "DoubleCollect"));
		player.Run(1.5f);
		Assert.Equal("Your <color=#FFD209FF>x2</color> earnings are:", Text(Popup + "Header"));
		player.Run(3.1f);
		Assert.Null(Player.Find("Canvas/PassiveGeneration"));
		// The double collect pays twice the week: 2 × 604800 + 200 + 2 × 2 × 604800 = 3 × 2 ×
		// 604800 + 200.
		Assert.Equal(3 * 2 * 604800 + 200, Score, 6);

		// Without the temp score (the Menus group) and under revenue x2, collect pays the reward shown.
		ScoreManager.UseTempScore = false;
		ScoreManager.Instance.SetRevenueMultiplier(2);
		Resume(10 * 86400);
		player.Run(3f);
		Assert.Equal((2 * 2 * 604800.0).ToShortString(), Text(Popup + "Reward"));
		double before = Score;
		player.Click(Popup + "Collect");
		player.Run(1.6f);
		// Up to 100 of slack covers income earned while the popup runs.
		Assert.InRange(Score - before, 4 * 604800, 4 * 604800 + 100);
	}

	[Fact]
	public void TheShopSellsForCurrencyAndItsStoreItemsAreDeclined()
	{
		Launch();
		// StoreConnected is switched off to show the shop's state before the store is ready.
		Set(typeof(IdleBallsPurchaseDelegate), "StoreConnected", false);
		player.Click("Canvas/BottomBar/ShopTab");
		player.Run(0.1f);
		Assert.Equal(("Not connected", false, ""), (Text(Shop + "NoAds/Text"), Pressable(Shop + "NoAds"), Text(Shop + "NoAds/Price")));
		var store = UnityEngine.Object.FindObjectOfType<IdleBallsPurchaseDelegate>();
		// Initialization success connects the shop, and the prices appear.
		store.OnInitializeSuccess();
		Assert.Equal(("Buy", true, "$2.99"), (Text(Shop + "NoAds/Text"), Pressable(Shop + "NoAds"), Text(Shop + "NoAds/Price")));
		Assert.Equal(new[] { "$2.99", "10C", "100C", "$0.99", "$4.99", "20C" }, Enumerable.Range(1, 6).Select(i => Text(Items + (i > 1 ? "#" + i : "") + "/Cost")));
		Assert.Equal(("0", "Total multiplier: <color='green'>X0</color>"), (Text(Shop + "Currency"), Text(Shop + "Content/ShopLabel(Clone)#2/Desc")));

		foreach (string path in new[] { Items + "#4/Buy", Items + "/Buy", Shop + "NoAds" }) Assert.Null(player.Click(path));
		// The declined store items grant nothing: no currency, no premium and no disabled passive
		// generation.
		Assert.Equal(("0", false, false), (Text(Shop + "Currency"), VoodooSauce.IsPremium(), PassiveGeneration.Disabled));
		// A completed currency purchase, called directly here, adds 50.
		store.OnPurchaseComplete("com.example.game.iap.currency1");
		Assert.Equal("50", Text(Shop + "Currency"));

		Assert.Null(player.Click(Items + "#2/Buy"));
		player.Run(0.1f);
		// With no ball bought yet, item #2 is refused: the currency stays at 50 and no popup
		// opens.
		Assert.Equal("50", Text(Shop + "Currency"));
		Assert.Null(Player.Find("Canvas/PassiveGeneration"));

		Assert.Null(player.Click(Items + "#6/Buy"));
		// Item #6 costs 20C, leaving 30, and raises the permanent multiplier to 1.
		Assert.Equal(("30", 1), (Text(Shop + "Currency"), ScoreManager.Instance.GetPermanentMultiplier()));
		Assert.Equal("Total multiplier: <color='green'>X1</color>", Text(Shop + "Content/ShopLabel(Clone)#2/Desc"));
		ScoreManager.Instance.IncrementScore(5);
		// 5 added now shows as 10 in the temp score.
		Assert.Equal("10", Text("Canvas/TopBarCollect/TempScore"));

		player.Click("Canvas/BottomBar/UpgradesTab");
		player.Click(Ball1 + "Buy");
		player.Click("Canvas/BottomBar/ShopTab");
		Assert.Null(player.Click(Items + "#2/Buy"));
		Assert.Equal(("20", "After 1 hours, you have earned:"), (Text(Shop + "Currency"), Text(Popup + "Header")));
		player.Run(6.2f);
		Assert.Null(Player.Find("Canvas/PassiveGeneration"));
		// After a ball is bought, item #2 takes 10C and pays one hour: 3600 × 2.
		Assert.Equal(3600 * 2, Score, 6);
	}
}

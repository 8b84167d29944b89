/*
 * Drives the debug menu as a user would and checks each entry's effect on live game state: the QA
 * entries and scene switches, the cheats, the gameplay modes and level generation, and the look of
 * balls and blocks. Entry finds a row by its label among the container's direct children after a
 * 0.05 s run. Click, Toggle, Enter and Open build on Entry and assert that each player call
 * returns null, so a failed step stops the test at the label it names. Open starts from the Debug
 * button every time, so it expects the menu to be closed.
 */
using System;
using System.Linq;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The debug menu's entries, each reached as a user does: the Debug button, then its submenus, toggles, sliders and fields.</summary>
[Collection("Engine")]
public class DebugMenuTests : SceneTest
{
	/// <summary>
	/// Entry searches only the direct children of this container, so each row must sit right under
	/// it.
	/// </summary>
	const string Menu = "Canvas/DebugMenu/Container";

	/// <summary>The path of the shown entry with this label, once the menu it replaced has gone at the frame's end.</summary>
	string Entry(string label)
	{
		player.Run(0.05f);
		// First throws when no child carries the label, so a missing entry fails here. A child
		// with no Text child gives null through ?. and never matches.
		return Player.PathOf(Player.Find(Menu).transform.Cast<Transform>().First(t => t.GetComponentInChildren<Text>()?.text == label));
	}

	/// <summary>
	/// The player's calls return null on success and a message otherwise (EconomyTests checks one
	/// ending in "cannot be pressed"). Each label goes through Entry, so every click in a chain
	/// waits for the submenu it opened.
	/// </summary>
	void Click(params string[] labels) { foreach (string label in labels) Assert.Null(player.Click(Entry(label))); }
	/// <summary>
	/// Toggles are clicked on their Toggle child, not on the row, so the click reaches the control
	/// that changes state.
	/// </summary>
	void Toggle(string label) => Assert.Null(player.Click(Entry(label) + "/Toggle"));
	void Enter(string label, string value) => Assert.Null(player.SetValue(Entry(label), value));
	/// <summary>
	/// A second click on the Debug button while the menu is open closes it, as the first test
	/// checks. Open therefore needs the menu closed beforehand.
	/// </summary>
	void Open(params string[] submenus) { Assert.Null(player.Click("Canvas/DebugButton")); Click(submenus); }
	/// <summary>
	/// The options list is addressed from the container by name and does not go through Entry, so
	/// it runs its own 0.05 s wait. The #option suffix picks among Option clones that share one
	/// name.
	/// </summary>
	void PickSprite(int option) { player.Run(0.05f); Assert.Null(player.Click(Menu + "/DebugValue_sprite(Clone)_Options/Option(Clone)#" + option)); }

	/// <summary>
	/// Only balls whose IsRunning is true are counted, not every Ball object in the scene.
	/// </summary>
	static Ball[] Running() => UnityEngine.Object.FindObjectsOfType<Ball>().Where(b => b.IsRunning()).ToArray();
	/// <summary>
	/// The # prefix lets the hex typed into menu fields parse to the expected Color. Eight digits
	/// carry alpha, as in FF000080.
	/// </summary>
	static Color Hex(string hex) { ColorUtility.TryParseHtmlString("#" + hex, out Color color); return color; }
	/// <summary>
	/// GetComponentInChildren also checks the object itself, so this one helper serves balls, which
	/// hold the renderer, and blocks, which keep it on a child.
	/// </summary>
	static Color ColorOf(Component c) => c.GetComponentInChildren<SpriteRenderer>().color;

	[Fact]
	public void QaEntriesApplyGroupsDriveAdsNotificationsUiBloomResetAndSwitchScenes()
	{
		Launch();
		Open("AB Tests");
		// The Menus group sets the preload scene index to 2 and turns the temp score off.
		Click("Menus");
		Assert.Equal(2, Misc.Preload.currentSceneBuildIndex);
		Assert.False(ScoreManager.UseTempScore);
		// Remove Ads marks no-ads as bought without turning on the SDK's premium flag.
		Click("< Back", "Remove Ads");
		Assert.True(InAppManager.HasPurchasedNoAds);
		Assert.False(VoodooSauce.IsPremium());

		Click("Ads");
		Toggle("Sandbox Mode");
		Assert.True(AdManager.Instance.sandbox);
		Toggle("Debug Mode");
		Assert.True(AdManager.Instance.debug);
		Click("Show RV");
		// The stub's rewarded video completes at once with success, so the counter is already 1
		// when the click returns.
		Assert.Equal(1, PlayerPrefs.GetInt("adsRVShown"));

		Click("< Back", "Notifications", "Test notification in 5s");
		// The scheduled test notification must fire later than now and within the next five
		// seconds.
		Assert.Contains(AndroidNotificationCenter.Scheduled, n => n.Text.Contains("123k") && n.FireTime > DateTime.Now && n.FireTime <= DateTime.Now.AddSeconds(5));

		Click("< Back", "UI");
		Assert.Null(Player.Find("Canvas/GameScreen/BigGauge"));
		Enter("Background Color", "336699");
		Assert.Equal(Hex("336699"), Camera.main.backgroundColor);
		// Turning the big gauge on replaces the XP bar. The gauge colour is then applied to its
		// Image.
		Toggle("Big gauge");
		Enter("Gauge color", "FF0000");
		Assert.Null(Player.Find("Canvas/GameScreen/XPBar"));
		Assert.Equal(Color.red, Player.Find("Canvas/GameScreen/BigGauge").GetComponent<Image>().color);
		Click("< Back");
		Toggle("Bloom");
		// Toggling Bloom leaves the post-processing behaviour disabled, so it was enabled before
		// the click.
		Assert.False(Camera.main.GetComponent<PostProcessingBehaviour>().enabled);
		Assert.Null(player.Click("Canvas/DebugButton"));
		Assert.Null(Player.Find("Canvas/DebugMenu"));

		Open("Scene 2");
		player.Run(1f);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Open("Reset Save");
		// Reset Save keeps scene 2 active but deletes the adsRVShown key written earlier by Show
		// RV. Each 1 s run gives the load time to finish.
		player.Run(1f);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.False(PlayerPrefs.HasKey("adsRVShown"));
		Open("Scene 1");
		player.Run(1f);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		// The debug menu does not survive the load of scene 1.
		Assert.Null(Player.Find("Canvas/DebugMenu"));
	}

	[Fact]
	public void CheatsAddMoneyAndLevelsBoostersRunTimeWarpPaysADayAndPrestigeRestarts()
	{
		Launch();
		player.Click(Rows + "UpgradeRow(Clone)#2/Buy");
		Vector3 at = Blocks()[0].transform.position;
		// Invariant formatting keeps '.' as the decimal point whatever the machine's culture, so
		// the touch command parses the block's position.
		player.Command(FormattableString.Invariant($"touch {at.x} {at.y} 0"));
		player.Run(1f);
		Ball ball = Running().Single();
		Open("Cheats");
		// The entry is resolved before the total is read, because Entry runs 0.05 s in which the
		// ball may still earn. Reading the total afterwards keeps the x101 check exact.
		string addMoney = Entry("Add money");
		double total = ScoreManager.Instance.GetTotalScore();
		Assert.True(total > 0);
		Assert.Null(player.Click(addMoney));
		// Add money adds 100 times the total, so a total of 12 becomes 1212.
		Assert.Equal(total * 101, ScoreManager.Instance.GetTotalScore(), 6);
		Click("Add level");
		Assert.Equal("Level 2", Text("Canvas/TopBarCollect/Level"));
		Click("Add level x50");
		// Level 2 plus 50 gives Level 52.
		Assert.Equal("Level 52", Text("Canvas/TopBarCollect/Level"));

		Click("< Back", "Boosters", "Tap Booster", "Speed Booster", "Revenue Booster");
		player.Run(0.5f);
		Assert.True(TapManager.TapFeverOn);
		// 10 is twice the ball speed of 5 that EconomyTests asserts without boosters.
		Assert.Equal(10f, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
		Assert.Equal(2, ScoreManager.Instance.GetRevenueMultiplier());
		// Indexes 0 to 2 are the three boosters just clicked.
		Assert.All(Enumerable.Range(0, 3), i => Assert.True(BoosterManager.Instance.GetBooster(i).IsBoosterActive()));

		Click("< Back", "Prestige");
		// Prestige closes the menu as soon as it is chosen. After 5 s the run starts over with 15
		// blocks and no ball in play.
		Assert.Null(Player.Find("Canvas/DebugMenu"));
		player.Run(5f);
		Assert.Equal("Level 1", Text("Canvas/TopBarCollect/Level"));
		Assert.Empty(Running());
		Assert.Equal(15, Blocks().Length);

		player.Click(Rows + "UpgradeRow(Clone)#2/Buy");
		player.Run(1f);
		Open("Time Warp 24h");
		player.Run(1f);
		Assert.True(PassiveGeneration.Instance.IsDisplayed());
		// The reward divided by the income per second gives the seconds paid: 86400 is 24 h, with
		// up to 10 s of slack.
		Assert.InRange(Get<double>(PassiveGeneration.Instance, "_currentReward") / PassiveGeneration.Instance.GetIncomePerSecond(), 86400, 86410);
	}

	[Fact]
	public void GameplayModesScrollShowPaddlesSwapTheBottomWallAndSetTheBlockCounts()
	{
		Launch();
		Open("Gameplay");
		Enter("Vertical Scroll", "2");
		player.Run(0.5f);
		// At scroll 2 the spawner is expected near y = 1 after 0.5 s, that is 2 × 0.5.
		Assert.InRange(BlockSpawner.Instance.transform.position.y, 0.9f, 1.1f);
		// Scroll goes back to 0 so the later position checks are not moved.
		Enter("Vertical Scroll", "0");
		Toggle("Pong Mode");
		Toggle("Flipper Mode");
		Assert.True(Paddle.Instance.gameObject.activeInHierarchy);
		Assert.True(FlipperPaddleManager.Instance.gameObject.activeInHierarchy);
		player.Command("touch -2 1.4 0.5"); // two fingers in one frame: each raises its own side's flipper
		player.Command("touch 2 1.4 0.5");
		player.Run(0.05f);
		Assert.All(new[] { "leftFlipper", "rightFlipper" }, f => Assert.True(Get<bool>(Get<FlipperPaddle>(FlipperPaddleManager.Instance, f), "isFlipping")));
		Assert.NotNull(Player.Find("@Borders_New/Bot"));
		Toggle("Bottom Repeat");
		// Bottom Repeat removes the bottom wall, but the obstacles and the paddle stay.
		Assert.Null(Player.Find("@Borders_New/Bot"));
		Assert.NotNull(Player.Find("GameObjects/Obstacles"));
		Assert.True(Paddle.Instance.gameObject.activeInHierarchy);
		Toggle("Accelerometer");
		Assert.True(Input.gyro.enabled);

		Click("< Back", "Level");
		Enter("Minimum Block Count", "3");
		Enter("Maximum Block Count", "4");
		// With the bounds at 3 and 4, the regenerated level has 3 blocks, all at y ≥ 0, and so
		// does the next level after the clear.
		Click("Regenerate Level");
		player.Run(1f);
		Assert.Equal(3, Blocks().Length);
		Assert.All(Blocks(), b => Assert.True(b.transform.position.y >= 0));
		ClearLevel(2f);
		Assert.Equal(3, Blocks().Length);
		Assert.Equal("Level 2", Text("Canvas/TopBarCollect/Level"));
	}

	[Fact]
	public void BallLookReachesEveryBallAndAddBallPutsOneInPlay()
	{
		Launch();
		player.Click(Rows + "UpgradeRow(Clone)#2/Buy");
		player.Run(0.5f);
		Open("Balls", "Add ball");
		player.Run(0.5f);
		Assert.Equal(2, Running().Length);
		Assert.All(Running(), b => Assert.Equal(5f, b.GetComponent<Rigidbody2D>().velocity.magnitude, 1));
		// Balls are captured before any look changes, so the checks cover these very objects and
		// Except can isolate the one added later.
		Ball[] balls = UnityEngine.Object.FindObjectsOfType<Ball>();

		PickSprite(1);
		Assert.All(balls, b => Assert.Equal("blank", b.GetComponent<SpriteRenderer>().sprite.name));
		PickSprite(3);
		Assert.All(balls, b => Assert.Equal("square", b.GetComponent<SpriteRenderer>().sprite.name));
		Enter("Ball Tint", "FF000080");
		Assert.All(balls, b => Assert.Equal(Hex("FF000080"), ColorOf(b)));
		Toggle("Use Global Scale");
		Assert.All(balls, b => Assert.Equal(0.3f, b.transform.localScale.x, 4));
		Enter("Scale Multiplier", "2");
		Assert.All(balls, b => Assert.Equal(2f, b.transform.localScale.x, 4));
		Toggle("Use Global Scale");
		// 0.6 is the ball's own scale of 0.3 times the multiplier of 2 entered above.
		Assert.All(balls, b => Assert.Equal(0.6f, b.transform.localScale.x, 4));
		Toggle("Trails");
		Assert.All(balls, b => Assert.True(b.GetComponent<TrailRenderer>().enabled));
		Toggle("Gravity");
		Assert.All(balls, b => Assert.Equal(1f, b.GetComponent<Rigidbody2D>().gravityScale));
		Click("Add ball");
		Ball added = UnityEngine.Object.FindObjectsOfType<Ball>().Except(balls).Single();
		// A ball added afterwards takes the chosen sprite and gravity.
		Assert.Equal(("square", 1f), (added.GetComponent<SpriteRenderer>().sprite.name, added.GetComponent<Rigidbody2D>().gravityScale));
	}

	[Fact]
	public void BlockLookReachesTheBlocksInPlayAndTheNextLevel()
	{
		Launch();
		Block[] plain = Blocks().Where(b => b.Text.text != "Tap\nhere").ToArray(); // the first level's tutorial block keeps its prompt
		Open("Blocks");
		PickSprite(3);
		Assert.All(Blocks(), b => Assert.Equal("square", b.GetComponentInChildren<SpriteRenderer>().sprite.name));
		// Show text starts on, so this toggle clears the text of the plain blocks.
		Toggle("Show text");
		Assert.All(plain, b => Assert.Equal("", b.Text.text));
		Toggle("Use custom color");
		Enter("Custom color", "00FF00");
		Assert.All(plain, b => Assert.Equal(Color.green, ColorOf(b)));
		Toggle("Use custom color");
		Toggle("Use custom gradient");
		Enter("Custom Gradient tint mid", "FFFF00");
		Enter("Custom Gradient tint high", "0000FF");
		// At full life the gradient gives the high tint, blue.
		Assert.All(plain, b => Assert.Equal(Color.blue, ColorOf(b)));
		Block hit = plain[0];
		// Half of the maximum life taken off, say 5 of 10, moves the block to the mid tint,
		// yellow.
		hit.Damage(hit.GetMaxLife() / 2, false);
		Assert.Equal(Hex("FFFF00"), ColorOf(hit));
		Enter("Scale", "0.5");
		Toggle("Flipper Mode");
		Assert.True(Block.FlipperMode);

		ClearLevel(2f);
		// The next level still has 15 blocks and keeps the scale, sprite, hidden text and gradient
		// chosen before the clear.
		Assert.Equal(15, Blocks().Length);
		Assert.All(Blocks(), b =>
		{
			Assert.Equal(0.5f, b.transform.localScale.x, 4);
			Assert.Equal("square", b.GetComponentInChildren<SpriteRenderer>().sprite.name);
			Assert.Equal("", b.Text.text);
			Assert.Equal(Color.blue, ColorOf(b));
		});
		TapManager.Instance.AddTapMultiplier(2); // a tap fever ends with the blocks back at the chosen scale
		player.Run(0.5f);
		TapManager.Instance.RemoveTapMultiplier(2);
		player.Run(1.2f);
		Assert.All(Blocks(), b => Assert.Equal(0.5f, b.transform.localScale.x, 4));
		Toggle("Show text");
		// With text back on, each block shows its life in short form.
		Assert.All(Blocks(), b => Assert.Equal(b.GetLife().ToShortString(), b.Text.text));
	}
}

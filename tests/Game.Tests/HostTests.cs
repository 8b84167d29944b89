/*
 * Runs the host's real scenes through Launch and the player helper. The helper clicks by path,
 * sends touch commands and advances frames; the tests then read back blocks, rows and texts. They
 * cover the starting layout, and tap damage with held and overlapping fingers. They also cover a
 * bought ball's motion and level clearing, including a prestige during the change of level. The
 * last test restores a paused game after Engine.Reset and a second Launch. Every test starts from
 * Launch, so what it reads is what the scene itself builds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Launch, tap, balls, levels and saving, as a player meets them, in the host's own scenes with frames stepped here.</summary>
[Collection("Engine")]
public class HostTests : SceneTest
{
	[Fact]
	public void LaunchLoadsTheGameWithRowsBlocksAndTheFirstTab()
	{
		Launch();
		Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
		Transform rows = Player.Find(Rows.TrimEnd('/')).transform;
		// The fourth row has no "Name" child, so its entry is null; the next assertion shows it
		// holds the cross-promotion component instead.
		Assert.Equal(new[] { "Tap", "Basic Ball", "Fast Ball", null, "Heavy Ball", "Sniper Ball" },
			rows.Cast<Transform>().Select(r => r.Find("Name")?.GetComponent<Text>().text));
		Assert.NotNull(rows.GetChild(3).GetComponent<CrossPromoInline>());
		Assert.Equal(15, Blocks().Length);
		// Fifteen blocks share a level life of 100, so each starts at 100/15, compared to six
		// decimal places.
		Assert.All(Blocks(), b => Assert.Equal(100.0 / 15, b.GetLife(), 6));
		Assert.Null(Player.Find("Canvas/BottomBar/Boosters"));
		Assert.False(Player.Find("Canvas/BottomBar/UpgradesTab").GetComponent<Button>().interactable);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TouchingABlockDamagesItByTheTapValueAndHoldingRepeats()
	{
		Launch();
		Block block = Blocks()[0], other = Blocks()[1];
		double life = block.GetLife();
		// Invariant culture keeps "." as the decimal separator in the command's coordinates under
		// any current culture.
		void Touch(Block b, float hold) => player.Command(string.Format(System.Globalization.CultureInfo.InvariantCulture, "touch {0} {1} {2}", b.transform.position.x, b.transform.position.y, hold));
		Touch(block, 0);
		player.Run(0.1f);
		// A single tap of value 1 takes one life point and the temporary score reads "1".
		Assert.Equal(life - 1, block.GetLife(), 6);
		Assert.Equal("1", Text("Canvas/TopBarCollect/TempScore"));

		Touch(block, 0.5f);
		player.Run(0.7f);
		// Since the start the block has lost 5: the first tap plus 4 from this touch and its
		// repeats while held for 0.5 seconds.
		Assert.Equal(life - 5, block.GetLife(), 6);

		// Two fingers: the first lifts while the second holds; each repeat stops with its own finger.
		Touch(block, 0.2f);
		Touch(other, 0.4f);
		player.Run(1.5f);
		// Only the second finger's block is checked: it lost 3 while its finger was held for 0.4
		// seconds.
		Assert.Equal(life - 3, other.GetLife(), 6);

		// A finger lifted while a warning is shown ends its repeat as well.
		Block third = Blocks()[2];
		Touch(third, 0.3f);
		player.Run(0.1f);
		WarningScreen.Show(null);
		player.Run(0.4f);
		double left = third.GetLife();
		// Click returns null when the press went through and a reason string otherwise, as the
		// rating test's "cannot be pressed" shows.
		Assert.Null(player.Click("Canvas/WarningScreen/Cancel"));
		player.Run(1f);
		// No damage after the warning closes: the repeat ended when the finger lifted while the
		// warning was up.
		Assert.Equal(left, third.GetLife());
	}

	[Fact]
	public void ABoughtBallMovesWithinTheWallsAndDamagesBlocks()
	{
		Launch();
		double before = Blocks().Sum(b => b.GetLife());
		Assert.Null(player.Click(Rows + "UpgradeRow(Clone)#2/Buy"));
		player.Run(6f);
		Ball ball = Object.FindObjectsOfType<Ball>().Single(b => b.IsRunning());
		// After six seconds of bouncing the ball must still move at speed 5 and lie inside this
		// box.
		Assert.Equal(5f, ball.GetComponent<Rigidbody2D>().velocity.magnitude, 1);
		Assert.InRange(ball.transform.position.x, -3.4f, 3.4f);
		Assert.InRange(ball.transform.position.y, -1.95f, 4.75f);
		Assert.True(Blocks().Sum(b => b.GetLife()) < before);
	}

	[Fact]
	public void ClearingEveryBlockBringsTheNextLevel()
	{
		Launch();
		// On the first level exactly one block carries the "Tap\nhere" hint.
		Assert.Single(Blocks(), b => b.Text.text == "Tap\nhere");
		Assert.All(Blocks(), b => Assert.Equal(0.8f, b.transform.localScale.x));
		ClearLevel(2f);
		Assert.Equal(15, Blocks().Length);
		// Level 2 raises the total life to 150, again split over 15 blocks, and each block shows
		// "10".
		Assert.All(Blocks(), b => Assert.Equal((150.0 / 15, "10"), (b.GetLife(), b.Text.text)));
		Assert.Equal("Level 2", Text("Canvas/TopBarCollect/Level"));

		// A prestige in the half second before the next level leaves later clears heard.
		ClearLevel(0f);
		PrestigeManager.Instance.DestroyEverything(null);
		player.Run(5f);
		ClearLevel(2f);
		// The prestige starts again from level 1, so this clear reaches Level 2 again; a clear
		// that went unheard would leave Level 1 showing.
		Assert.Equal("Level 2", Text("Canvas/TopBarCollect/Level"));
	}

	[Fact]
	public void APausedGameComesBackAfterARelaunch()
	{
		Launch();
		player.Click(Rows + "UpgradeRow(Clone)#2/Buy");
		player.Run(3f);
		ScoreManager.Instance.IncrementDirectScore(50);
		TapManager.Instance.Tap.Upgrade.SetLevel(2);
		// Positions and lives are sorted by x so they pair with the reloaded blocks, which are
		// sorted the same way.
		var blocks = Blocks().Select(b => (b.transform.position, b.GetLife())).OrderBy(b => b.position.x).ToList();
		// The paused state is what the relaunch must restore; Reset clears the engine and keeps
		// PlayerPrefs, as Relaunch in the settings tests relies on.
		Engine.Pause(true);

		Engine.Reset();
		Launch(0.05f);
		Assert.Equal(50, ScoreManager.Instance.GetScore());
		Assert.Equal(2, TapManager.Instance.Tap.Upgrade.GetCurrentLevel());
		Assert.Single(Object.FindObjectsOfType<Ball>(), b => b.IsRunning());
		Block[] loaded = Blocks().OrderBy(b => b.transform.position.x).ToArray();
		Assert.Equal(blocks.Select(b => b.position), loaded.Select(b => b.transform.position));
		Assert.All(loaded, b => Assert.Equal(0.8f, b.transform.localScale.x));
		// The running ball may have hit blocks since the pause, so lives may only have dropped,
		// and every block must still be alive.
		Assert.All(loaded.Zip(blocks), pair => Assert.True(pair.First.GetLife() <= pair.Second.Item2 && pair.First.GetLife() > 0));
	}
}

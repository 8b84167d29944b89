/*
 * Builds single gameplay components with Engine.Build and Set, steps time and checks their
 * movement and hit rules. These are capped block damage and bursting, the flipper's turn and
 * return, and the paddle following the pointer within its range. The last is the held button's
 * repeat, which speeds up. BallRuleTests instead launches the host scene and drives the ball
 * tracker and the prestige ball's splash on real blocks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PhysicsTests : EngineTest
{
    [Fact]
    public void DamageIsCappedAndABlockUnderOneLifeBurstsLeavingItsParticles()
    {
        Block block = null, weak = null;
        Engine.Build(() => { block = NewBlock(new Vector3(0, 1)); weak = NewBlock(new Vector3(2, 1)); });
        block.SetMaximumLife(12);
        block.SetLife(12);
        weak.SetMaximumLife(1.4);
        weak.SetLife(1.4);
        Step(0.1f);
        var hits = new List<double>();
        Block gone = null;
        block.OnBlockHit += hits.Add;
        block.OnBlockDestroyed += (b, touched) => gone = b;

        // Damage returns what it actually took: 10.5 from a life of 12 leaves 1.5, so the next hit
        // of 30 is capped at 1.5.
        Assert.Equal(10.5, block.Damage(10.5, false));
        Assert.Equal(1.5, block.Damage(30, false));
        // OnBlockHit reports the capped amounts, not the requested ones.
        Assert.Equal(new[] { 10.5, 1.5 }, hits);
        Assert.Same(block, gone);
        gone = null; // a second hit before the block is gone bursts nothing again
        // At zero life a hit takes nothing and does not raise OnBlockDestroyed a second time.
        Assert.Equal(0, block.Damage(5, false));
        Assert.Null(gone);
        ParticleSystem particles = block.DeathParticles;
        // The death particles are detached from the block and already playing, so they outlive it,
        // as the last check confirms.
        Assert.Null(particles.transform.parent);
        Assert.True(particles.isPlaying);

        // 0.5 from 1.4 leaves 0.9, under one, which is enough for the weak block to burst.
        weak.Damage(0.5, true);
        Step(0.1f);
        // A destroyed Unity object converts to false, so these lines check destruction after the
        // frame.
        Assert.False(block);
        Assert.False(weak);
        Assert.True(particles);
    }

    [Fact]
    public void FlipperFlipsToMaxRotationAndRetracts()
    {
        FlipperPaddle flipper = null;
        Engine.Build(() =>
        {
            flipper = New<FlipperPaddle>();
            // Starting at 10 degrees shows the retract returns to the rest angle rather than to
            // zero.
            flipper.transform.localRotation = Quaternion.Euler(0, 0, 10);
            Set(flipper, "flipDuration", 0.1f);
            Set(flipper, "retractDuration", 0.2f);
            Set(flipper, "maxRotation", 60f);
        });
        flipper.Flip();
        Assert.True(Get<bool>(flipper, "isFlipping"));
        // 0.2 seconds covers the 0.1 second flip, and isFlipping has cleared by the time the 60
        // degree maximum is reached.
        Step(0.2f);
        Assert.Equal(60f, flipper.transform.localEulerAngles.z, 3);
        Assert.False(Get<bool>(flipper, "isFlipping"));
        flipper.Retract();
        // 0.3 seconds covers the 0.2 second retract back to 10 degrees.
        Step(0.3f);
        Assert.Equal(10f, flipper.transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void PaddleFollowsTheMouseWithinItsRange()
    {
        Paddle paddle = null;
        Engine.Build(() =>
        {
            New<Camera>().tag = "MainCamera";
            paddle = New<Paddle>();
            paddle.transform.position = new Vector3(0, -3);
            Set(paddle, "gameRange", 2f);
            Set(paddle, "touchRange", 1f);
        });
        paddle.gameObject.SetActive(true);
        // With the pointer pressed the paddle tracks it horizontally only; y stays at -3.
        Engine.SetInput(null, new Vector3(444, 100), true, null);
        Step(2f);
        Assert.Equal(-1f, paddle.transform.position.x, 3);
        Assert.Equal(-3f, paddle.transform.position.y);
        // With the pointer not pressed the paddle stays put, even though the pointer is far to the
        // right.
        Engine.SetInput(null, new Vector3(1000, 100), false, null);
        Step(0.5f);
        Assert.Equal(-1f, paddle.transform.position.x, 3);
        // Pressed again far to the right, the paddle stops at x = 2, the gameRange set above.
        Engine.SetInput(null, new Vector3(1000, 100), true, null);
        Step(2f);
        Assert.Equal(2f, paddle.transform.position.x, 3);
    }

    [Fact]
    public void HeldButtonRepeatsFasterAndStopsOnRelease()
    {
        ButtonEvents button = null;
        Engine.Build(() =>
        {
            button = New<ButtonEvents>();
            RectTransform rect = button.gameObject.AddComponent<RectTransform>();
            rect.position = new Vector3(540, 300);
            rect.sizeDelta = new Vector2(300, 100);
            Set(button, "rect", rect);
        });
        var times = new List<float>();
        button.Callback += () => { times.Add(Time.realtimeSinceStartup); return true; };
        Step(0.1f);
        Engine.SetInput(null, new Vector3(500, 320), true, null);
        // The first callback fires on the press itself, before any step.
        button.OnPointerDown(null);
        Assert.Single(times);
        // Stepped in 0.01 second frames so the gaps can be measured to about one frame: 0.5, then
        // 0.25, then 0.1, then every frame.
        Step(0.9f, 0.01f);
        Assert.InRange(times[1] - times[0], 0.499f, 0.515f);
        Assert.InRange(times[2] - times[1], 0.249f, 0.265f);
        Assert.InRange(times[3] - times[2], 0.099f, 0.115f);
        Assert.InRange(times[4] - times[3], 0.005f, 0.015f);
        // After release, 0.05 seconds lets any pending frame run before counting; the further
        // second must add no callback.
        Engine.SetInput(null, new Vector3(500, 320), false, null);
        Step(0.05f, 0.01f);
        int count = times.Count;
        Step(1f, 0.01f);
        Assert.Equal(count, times.Count);
    }
}

/// <summary>Rules the balls rest on, in the host's scene: the tracker's speed and unsticking, the prestige ball's splash.</summary>
[Collection("Engine")]
public class BallRuleTests : SceneTest
{
    /// <summary>
    /// Finds a ball by its upgrade data Id; Single throws unless exactly one ball matches.
    /// </summary>
    static Ball BallOf(string id) => Object.FindObjectsOfType<Ball>().Single(b => b.Upgrade.data.Id == id);

    [Fact]
    public void TheTrackerHoldsABallAtItsSpeedAndRelaunchesAStoppedOneFromTheCentre()
    {
        Launch();
        player.Click(Rows + "UpgradeRow(Clone)#2/Buy");
        player.Run(0.5f);
        Rigidbody2D body = BallOf("ball1").GetComponent<Rigidbody2D>();
        // 8 is above the ball's speed; one 0.02 second frame brings it back to 5.
        body.velocity = new Vector2(8, 0);
        Engine.Frame(0.02f);
        Assert.Equal(5f, body.velocity.magnitude, 3);

        // A stopped ball away from the centre is the case the tracker relaunches.
        body.transform.position = new Vector3(2.5f, -1.5f);
        body.velocity = Vector2.zero;
        Engine.Frame(0.02f);
        Assert.Equal(5f, body.velocity.magnitude, 3);
        // Moved to (0, 1.4) before the physics step, which may push it out of a block there.
        Assert.InRange(Vector2.Distance(body.transform.position, new Vector2(0, 1.4f)), 0f, 1.3f);
    }

    [Fact]
    public void APrestigeBallSplashesTheOtherBlocksLessWithDistance()
    {
        Launch();
        Ball ball = BallOf("prestige1");
        // Level 0 fixes the value used for the splash; every block gets 1000 life so that none
        // bursts.
        ball.Upgrade.SetLevel(0);
        Block[] blocks = Blocks();
        foreach (Block block in blocks)
        {
            block.SetMaximumLife(1000);
            block.SetLife(1000);
        }
        Vector3 at = blocks[0].transform.position;
        ball.transform.position = at;
        // Block 1 at 2.5 units loses a quarter of the value; block 2 at 6 units loses nothing.
        blocks[1].transform.position = at + new Vector3(2.5f, 0);
        blocks[2].transform.position = at + new Vector3(0, 6);
        // A damage of 0 leaves the hit block itself at 1000, so only the splash is measured.
        ball.OnBlockHit(blocks[0], 0);
        Assert.Equal(1000 - ball.Upgrade.GetCurrentValue() / 4, blocks[1].GetLife(), 3);
        Assert.Equal((1000.0, 1000.0), (blocks[0].GetLife(), blocks[2].GetLife()));
    }
}

using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class EngineTests : EngineTest
{
    [Fact]
    public void TempObjectRemovesItsObjectAfterItsDuration()
    {
        TempObject temp = null;
        Engine.Build(() => { temp = New<TempObject>(); temp.Duration = 1f; temp.DestroyOnStart = true; });
        Step(0.9f);
        Assert.True(temp.gameObject);
        Step(0.2f);
        Assert.False(temp.gameObject);
    }

    [Fact]
    public void CollectButtonRestsItsDelayAndWhileTheScoreReadsZero()
    {
        CollectButton collect = null;
        Button button = null;
        Text score = null;
        Engine.Build(() =>
        {
            collect = New<CollectButton>();
            Set(collect, "button", button = New<Button>());
            Set(collect, "scoreText", score = New<Text>());
        });
        score.text = "12";
        collect.Disable();
        Step(4.9f);
        Assert.False(button.interactable);
        Step(0.2f);
        Assert.True(button.interactable);

        score.text = "0";
        collect.Disable();
        Step(7f);
        Assert.False(button.interactable);
        score.text = "3";
        Step(0.6f);
        Assert.True(button.interactable);
    }

    [Fact]
    public void WarningScreenRunsTheCallbackOnlyOnContinue()
    {
        WarningScreen screen = null;
        Button proceed = null, cancel = null;
        Engine.Build(() =>
        {
            screen = New<WarningScreen>();
            Set(screen, "continueButton", proceed = New<Button>());
            Set(screen, "cancelButton", cancel = New<Button>());
        });
        Assert.False(screen.gameObject.activeSelf);
        int cancelled = 0, continued = 0;
        WarningScreen.Show(() => cancelled++);
        Assert.True(WarningScreen.IsOpened() && screen.gameObject.activeSelf);
        cancel.onClick.Invoke();
        Assert.False(WarningScreen.IsOpened());
        WarningScreen.Show(() => continued++);
        proceed.onClick.Invoke();
        Assert.Equal((0, 1), (cancelled, continued));
        Assert.False(screen.gameObject.activeSelf);
    }

    [Fact]
    public void RatingStarsOpenTheStoreForFourAndShowTheNoticeForThree()
    {
        NotationManager rating = null;
        Button[] stars = null;
        GameObject good = null, bad = null;
        Engine.Build(() =>
        {
            rating = New<NotationManager>();
            rating.gameObject.AddComponent<CanvasGroup>();
            stars = Enumerable.Range(0, 5).Select(_ => New<Button>("Star")).ToArray();
            foreach (Button star in stars)
            {
                NoteStar note = star.gameObject.AddComponent<NoteStar>();
                Set(note, "button", star);
                Set(note, "image", star.gameObject.AddComponent<Image>());
            }
            Set(rating, "isEnabled", true);
            Set(rating, "noteStars", stars.Select(s => s.GetComponent<NoteStar>()).ToArray());
            Set(rating, "noteObjects", new[] { good = new GameObject("Good") });
            Set(rating, "badNoteObjects", new[] { bad = new GameObject("Bad") });
        });
        CanvasGroup group = rating.GetComponent<CanvasGroup>();
        Step(0.1f);
        NotationManager.DisplayMenu();
        Assert.Equal(1f, group.alpha);
        Application.lastURL = null;
        stars[3].onClick.Invoke();
        Step(1.1f);
        Assert.Contains("play.google.com", Application.lastURL);
        Assert.Equal(0f, group.alpha);

        Application.lastURL = null;
        NotationManager.DisplayMenu();
        stars[2].onClick.Invoke();
        Step(1.1f);
        Assert.Null(Application.lastURL);
        Assert.True(bad.activeSelf && !good.activeSelf);
        Step(1.7f);
        Assert.Equal(1f, group.alpha);
        Step(0.4f);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void PrestigeRestartsTheGameThenCallsBackFourSecondsLater()
    {
        TapManager tap = null;
        PrestigeManager prestige = null;
        Engine.Build(() =>
        {
            var settings = ScriptableObject.CreateInstance<GameSettings>();
            settings.BlockPrefab = Engine.Prefab(NewBlock(Vector3.zero));
            Set(Asleep<GameManager>(), "gameSettings", settings);
            GameUIManager ui = Asleep<GameUIManager>();
            foreach (string texts in new[] { "ScoreText", "TempScoreText", "RewardText", "LevelText" }) Set(ui, texts, new Text[0]);
            Set(ui, "ProgressBar", new Image[0]);
            New<ScoreManager>();
            tap = Asleep<TapManager>();
            tap.Tap = tap.gameObject.AddComponent<Tap>();
            tap.Tap.Upgrade = new Upgrade { data = Data() };
            Set(tap.Tap.Upgrade, "_ui", NewUpgradeUI());
            BallsManager balls = New<BallsManager>();
            balls.BallsGroup = new GameObject("Balls");
            balls.PrestigeBallsGroup = new GameObject("PrestigeBalls");
            BlockSpawner spawner = New<BlockSpawner>();
            spawner.transform.position = new Vector3(0, 1.4f);
            BoxCollider2D zone = spawner.gameObject.AddComponent<BoxCollider2D>();
            zone.size = new Vector2(5, 4);
            zone.isTrigger = true;
            Set(spawner, "BlockZone", zone);
            Set(New<LevelSystem>(), "blockSpawner", spawner);
            prestige = New<PrestigeManager>();
            prestige.gameObject.AddComponent<ParticleSystem>();
        });
        Step(0.1f);
        ScoreManager.Instance.IncrementDirectScore(500);
        tap.Tap.Upgrade.SetLevel(4);
        int calls = 0;
        double scoreSeen = -1;
        prestige.DestroyEverything(() => { calls++; scoreSeen = ScoreManager.Instance.GetScore(); });
        Step(3.9f);
        Assert.Equal(0, calls);
        Assert.Equal((500.0, 4), (ScoreManager.Instance.GetScore(), tap.Tap.Upgrade.GetCurrentLevel()));
        Step(0.2f);
        Assert.Equal((1, 0.0, 0), (calls, scoreSeen, tap.Tap.Upgrade.GetCurrentLevel()));
    }
}

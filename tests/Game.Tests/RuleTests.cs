/*
 * Checks plain rules with no scene: number shortening, booster time formats, and upgrade cost and
 * value curves and multipliers. It also covers localized strings, the A/B group draw and
 * PlayerData keys. Most tests call static methods or plain objects directly. The multiplier and
 * translation tests first build a manager through Engine.Build, because the code under test needs
 * one.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class RuleTests : EngineTest
{
    [Fact]
    public void ShortStringKeepsThreeDigitsAndAUnit()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Invariant culture fixes the decimal point in the expected strings; the finally block
        // restores the old culture for other tests.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            // Below 1000 the fraction is dropped: 0.99 gives "0" and 999.4 gives "999".
            Assert.Equal("0", 0.99.ToShortString());
            Assert.Equal("999", 999.4.ToShortString());
            // From 1000 on, three significant digits and a unit: 12345 is 12.3k and 123456 is
            // 123k.
            Assert.Equal("1.00k", 1000.0.ToShortString());
            Assert.Equal("12.3k", 12345.0.ToShortString());
            Assert.Equal("123k", 123456.0.ToShortString());
            Assert.Equal("1.23m", 1234567.0.ToShortString());
            Assert.Equal("Inf", double.PositiveInfinity.ToShortString());
            // After the single-letter units come two-letter ones, each spanning three powers of
            // ten: 1e123 is 1.00aa and 1e127 is 10.0ab.
            Assert.Equal("1.00aa", 1e123.ToShortString());
            Assert.Equal("10.0ab", 1e127.ToShortString());
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void BoosterTimesAreFormatted()
    {
        // 3725 seconds is 1 hour 2 minutes 5 seconds; without hours the minutes run past 60,
        // giving "62:05".
        Assert.Equal("01:02:05", BoosterManager.FormatSeconds(3725, true));
        Assert.Equal("00:09", BoosterManager.FormatSeconds(9, false));
        Assert.Equal("62:05", BoosterManager.FormatSeconds(3725, false));
        Assert.Equal("1h2m5s", BoosterManager.FormatHours(3725));
        // Zero parts are left out: 3605 seconds prints no minutes, and zero prints "0s".
        Assert.Equal("1h5s", BoosterManager.FormatHours(3605));
        Assert.Equal("0s", BoosterManager.FormatHours(0));
    }

    /// <summary>
    /// Builds an upgrade at a given level with no scene; SetLevel is the only state it sets.
    /// </summary>
    static Upgrade At(UpgradeData data, int level)
    {
        var upgrade = new Upgrade { data = data };
        upgrade.SetLevel(level);
        return upgrade;
    }

    [Fact]
    public void UpgradeCostAndValueFollowTheirCurves()
    {
        // 22.5 is 10 × 1.5², so at level 1 the multiplier is applied twice.
        Assert.Equal(22.5, At(Data(10, 1.5f), 1).GetCurrentCost(), 6);

        UpgradeData exp = Data(baseValue: 10, valueMultiplier: 2);
        exp.PowerIsExp = true;
        // With PowerIsExp, level 3 gives 10 × 2³ = 80.
        Assert.Equal(80, At(exp, 3).GetCurrentValue(), 6);

        UpgradeData slow = Data(baseValue: 10, valueMultiplier: 1.01);
        slow.PowerIsExp = slow.MinimumProgressEnabled = true;
        // 10 × 1.01⁵ would be only about 10.5; MinimumProgressEnabled lifts level 5 to 15.
        Assert.Equal(15, At(slow, 5).GetCurrentValue(), 6);

        // Without PowerIsExp the same data gives 16 at level 3, that is 10 + 2 × 3, instead of 80.
        Assert.Equal(16, At(Data(baseValue: 10, valueMultiplier: 2), 3).GetCurrentValue(), 6);

        UpgradeData free = Data(10, 2);
        free.FirstLevelFree = true;
        // Level -1 is locked: cost and value both read 0. With FirstLevelFree, level 0 then costs
        // 20, that is 10 × 2.
        Upgrade locked = At(free, -1);
        Assert.Equal(0, locked.GetCurrentCost());
        Assert.Equal(0, locked.GetCurrentValue());
        Assert.Equal(20, At(free, 0).GetCurrentCost(), 6);
    }

    [Fact]
    public void UpgradeMultipliersAreAddedOnTopOfOne()
    {
        Engine.Build(() => New<ScoreManager>());
        Upgrade upgrade = At(Data(baseValue: 10, valueMultiplier: 0), 2);
        Set(upgrade, "_ui", NewUpgradeUI());
        upgrade.AddMultiplier(2);
        upgrade.AddMultiplier(3);
        upgrade.AddMultiplier(3);
        // With a value multiplier of 0 the value is the base 10. The multipliers are added onto
        // one: 1 + 2 + 3 + 3 = 9, giving 90. Removing one 3 leaves 6, giving 60, so a duplicate is
        // counted and removed singly.
        Assert.Equal(90, upgrade.GetCurrentValue(), 6);
        upgrade.RemoveMultiplier(3);
        Assert.Equal(60, upgrade.GetCurrentValue(), 6);
    }

    [Fact]
    public void LocalizedStringParsesRowsAndFallsBackToEnglish()
    {
        var row = ScriptableObject.CreateInstance<LocalizedString>();
        // Keys are tab-separated, one per language in translations order; Parse empties keys once
        // done, and languages past the given ones stay null.
        row.keys = "Play\tJouer";
        row.Parse();
        Assert.Equal(new[] { "Play", "Jouer", null }, row.translations.Take(3).Select(t => t.translation));
        Assert.Equal("", row.keys);
        // A single key fills every language.
        row.keys = "Go";
        row.Parse();
        Assert.All(row.translations, t => Assert.Equal("Go", t.translation));

        var two = ScriptableObject.CreateInstance<LocalizedString>();
        two.translations = new[]
        {
            new Translation { language = SystemLanguage.English, translation = "Play" },
            new Translation { language = SystemLanguage.French, translation = "Jouer" },
        };
        // With no TranslationManager built yet the English text is returned.
        Assert.Equal("Play", two.GetTranslatedItem());
        TranslationManager manager = null;
        Engine.Build(() => { manager = New<TranslationManager>(); Set(manager, "language", SystemLanguage.French); });
        Assert.Equal("Jouer", two.GetTranslatedItem());
        // German has no entry, so the English text is the fallback.
        Set(manager, "language", SystemLanguage.German);
        Assert.Equal("Play", two.GetTranslatedItem());
    }

    [Fact]
    public void ABTestDrawIsCumulativeKeptAndRedrawnForAnUnknownName()
    {
        string applied = null;
        void Register()
        {
            // Reset clears the registered tests, so each round registers the same three anew.
            ABTestManager.Reset();
            foreach (var (name, percent) in new[] { ("None", 0f), ("A", 0.5f), ("B", 0.5f) })
                ABTestManager.Instance.CreateABTest(name, percent, () => applied = name);
        }
        var drawn = new HashSet<string>();
        // Sixty draws with no stored group: "None" has weight 0 and must never come up, while A
        // and B must both appear.
        for (int i = 0; i < 60; i++)
        {
            PlayerPrefs.DeleteKey("CurrentABTest");
            Register();
            Assert.True(ABTestManager.Instance.GenerateOrApplyABTest());
            Assert.Equal(applied, PlayerPrefs.GetString("CurrentABTest"));
            drawn.Add(applied);
        }
        Assert.Equal(new[] { "A", "B" }, drawn.OrderBy(n => n));

        PlayerPrefs.SetString("CurrentABTest", "None");
        Register();
        // A stored known group is applied without a new draw, and the method returns false.
        Assert.False(ABTestManager.Instance.GenerateOrApplyABTest());
        Assert.Equal("None", applied);

        // A stored name that is no longer registered causes a fresh draw, which is saved in its
        // place.
        PlayerPrefs.SetString("CurrentABTest", "Gone");
        Register();
        applied = null;
        Assert.True(ABTestManager.Instance.GenerateOrApplyABTest());
        Assert.Contains(applied, new[] { "A", "B" });
        Assert.Equal(applied, PlayerPrefs.GetString("CurrentABTest"));
    }

    [Fact]
    public void PlayerDataSavedAsNullDeletesTheKeyAndScoresReadInAnyCulture()
    {
        PlayerData.SaveScore(1234.5);
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        // fr-FR uses a comma as the decimal separator, and the saved score must still read back as
        // 1234.5.
        try { Assert.Equal(1234.5, PlayerData.GetScore()); }
        finally { CultureInfo.CurrentCulture = culture; }

        PlayerData.SaveBall("ball1", new BallSaveData());
        PlayerData.SaveBlocks(new BlocksData());
        PlayerData.Save(new LevelSystemData());
        // Saving null removes each key rather than writing an empty value.
        PlayerData.SaveBall("ball1", null);
        PlayerData.SaveBlocks(null);
        PlayerData.Save<LevelSystemData>(null);
        Assert.False(PlayerPrefs.HasKey("ball_data_ball1") || PlayerPrefs.HasKey("blocks_data") || PlayerPrefs.HasKey("LevelSystemData"));
    }
}

using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[CollectionDefinition("Engine")]
public class EngineCollection { }

/// <summary>Each test starts as a fresh launch (empty world, its own PlayerPrefs file, no premium) and ends with no script exception.</summary>
public abstract class EngineTest : IDisposable
{
    readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

    protected EngineTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
        PlayerPrefs.Reload();
        Engine.Reset();
        Set(typeof(VoodooSauce), "premium", false);
        InAppManager.HasPurchasedNoAds = false;
        PassiveGeneration.Disabled = false;
        Set(typeof(InternetManager), "OnInternetConnect", null); // no listener left by an earlier test's store
        Set(typeof(IdleBallsPurchaseDelegate), "OnStoreConnect", null); // nor an earlier test's shop or no-ads button
        // As at a launch: no debug managers until Preload's DebugManager wakes, the statics the debug menu sets hold their defaults,
        // and the player is in the group most are drawn into (scene 1, no tracking).
        DebugManager.BallsManager = null;
        DebugManager.BlocksManager = null;
        PlayerPrefs.SetString("CurrentABTest", "No tracking");
        Block.useGradient = Block.FlipperMode = false;
        Block.overrideColor = Color.white;
        LevelSystem.MinBlocksCount = LevelSystem.MaxBlocksCount = 15;
        BlockScroller.VerticalScrollingSpeed = 0;
        BlockSpawner.BlockSpawnMinY = -10;
        Misc.Preload.currentSceneBuildIndex = 1;
    }

    /// <summary>Fails the test if a script threw during it.</summary>
    public void Dispose()
    {
        Exception[] errors = Engine.Errors.ToArray();
        Engine.Reset();
        File.Delete(prefsPath);
        Assert.Empty(errors);
    }

    protected static void Step(float seconds, float dt = 0.02f)
    {
        for (int i = (int)Math.Round(seconds / dt); i > 0; i--) Engine.Frame(dt);
    }

    /// <summary>Sets a serialized (or static, when target is a Type) field by name, as the editor would.</summary>
    public static void Set(object target, string field, object value)
    {
        if (!(target is Type type)) { Scenes.Set(target, field, value); return; }
        FieldInfo f = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
        (f ?? throw new MissingFieldException(type.Name, field)).SetValue(null, value);
    }

    /// <summary>Reads a field by name; a static or const one when target is a Type.</summary>
    protected static T Get<T>(object target, string field) => target is Type type
        ? (T)type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)
        : (T)target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

    /// <summary>The store's currency as ShopManager keeps it in PlayerPrefs.</summary>
    protected static int Currency => PlayerPrefs.GetInt(Get<string>(typeof(ShopManager), "k_totalCurrency"));

    protected static T New<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    /// <summary>A component whose Awake runs but whose Start and Update do not.</summary>
    protected static T Asleep<T>() where T : MonoBehaviour
    {
        T c = New<T>();
        c.enabled = false;
        return c;
    }

    protected static UpgradeData Data(double baseCost = 10, float costMultiplier = 1.5f, double baseValue = 1, double valueMultiplier = 1, float speed = 5)
    {
        var data = ScriptableObject.CreateInstance<UpgradeData>();
        data.BaseCost = baseCost; data.CostMultiplier = costMultiplier; data.BaseValue = baseValue; data.ValueMultiplier = valueMultiplier;
        data.Speed = speed; data.TutorialLevels = new int[0]; data.TutorialTexts = new string[0];
        return data;
    }

    /// <summary>An upgrade row with only the parts Upgrade.UpdateUI writes to.</summary>
    protected static UpgradeUI NewUpgradeUI()
    {
        UpgradeUI ui = New<UpgradeUI>();
        UpgradeArrow arrow = ui.gameObject.AddComponent<UpgradeArrow>();
        Set(arrow, "Image", ui.gameObject.AddComponent<Image>());
        Set(ui, "UpgradeArrow", arrow);
        Set(ui, "BuyButton", ui.gameObject.AddComponent<Button>());
        Set(ui, "BuyButtonText", ui.gameObject.AddComponent<TextMeshProUGUI>());
        Set(ui, "standardCostBtnText", "{0}");
        return ui;
    }

    /// <summary>A block as the prefab has it: circle collider, sprite child, life text, death particles with TempObject. Set its life after Build.</summary>
    protected static Block NewBlock(Vector3 position)
    {
        Block block = New<Block>();
        block.transform.position = position;
        block.gameObject.AddComponent<CircleCollider2D>();
        New<SpriteRenderer>().transform.SetParent(block.transform, false);
        block.Text = block.gameObject.AddComponent<TextMesh>();
        block.DeathParticles = New<ParticleSystem>("DeathParticles");
        block.DeathParticles.transform.SetParent(block.transform, false);
        block.DeathParticles.gameObject.AddComponent<TempObject>().Duration = 1f;
        block.ColorGradient = new Gradient();
        return block;
    }
}

/// <summary>Starts the host's own scenes from scene 0, with frames stepped by the test.</summary>
public abstract class SceneTest : EngineTest
{
    protected readonly Player player = new Player();
    protected const string Rows = "Canvas/BottomBar/Upgrades/";

    protected Player Launch(float seconds = 1.5f)
    {
        // A launch is a new process: Preload builds MixpanelManager again from the stored group.
        Set(typeof(MixpanelManager), "_instance", null);
        Scenes.Register();
        BlockSpawner.blockRadius = 0; // as in a new process, before BlockSpawner.Start sets it
        Engine.LoadScene(0);
        player.Run(seconds);
        return player;
    }

    protected static Block[] Blocks() => UnityEngine.Object.FindObjectsOfType<Block>();

    protected void ClearLevel(float seconds)
    {
        foreach (Block block in Blocks()) block.OnBlockTouch(block.GetLife());
        player.Run(seconds);
    }

    protected static string Text(string path) => Player.Find(path).GetComponent<Text>().text;
}

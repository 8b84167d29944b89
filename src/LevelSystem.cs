/*
 * Runs level progression for a block-breaking loop. Each level gets a total block life that grows
 * exponentially with the level index, and that life is split evenly over a batch of blocks created
 * by the BlockSpawner. When every block is cleared, OnAllBlocksDestroyed advances the level after
 * a short delay and spawns the next batch. OnAllBlocksCreated reports the life actually spawned,
 * which drives the progress bar, and a polling coroutine refreshes the level text and progress ten
 * times a second. LoadData must run before play, since it wires the spawner events and either
 * restores saved blocks or generates a fresh level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snapshot written through PlayerData. LevelIsLoading true means blocks were still being created
/// when it was saved, so LoadData regenerates the level instead of restoring them.
/// </summary>
[Serializable]
public class LevelSystemData
{
    // Level System
    public int CurrentLevel;
    public bool LevelIsLoading;

    // BlockSpawner Data
    public BlocksData BlocksData;
}

public class LevelSystem : MonoBehaviour
{
    public static LevelSystem Instance;

    public event Action<int> OnLevelComplete;

    /// <summary>
    /// With both bounds at 15, Random.Range on ints returns 15, so every level is split into 15
    /// blocks.
    /// </summary>
    public static int MinBlocksCount = 15;
    public static int MaxBlocksCount = 15;

    [SerializeField] private BlockSpawner blockSpawner;

    /// <summary>
    /// currentTotalLife is the planned life of the level. currentRealTotalLife is count times
    /// per-block life as reported once creation finishes, and it takes priority in the progress
    /// ratio.
    /// </summary>
    private double currentTotalLife = 0;
    private double currentRealTotalLife = 0;
    private int currentLevel = 0;

    private bool levelIsLoading;

    private Coroutine nextLevelCoroutine;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        StartCoroutine(UpdateUICoroutine());
    }

    public void AddLevel(int value)
    {
        SetLevel(currentLevel + value);
    }

    /// <summary>
    /// Levels are zero-based internally and shown one-based, so level 0 displays as 1. Recomputing
    /// currentTotalLife here keeps GenerateCurrentLevel in step with the new level.
    /// </summary>
    private void SetLevel(int level)
    {
        currentLevel = level;
        currentTotalLife = GetTotalLife(currentLevel);
        GameUIManager.Instance.SetLevelText((currentLevel + 1).ToString());
        BallsManager.Instance.UpdateUI();
    }

    /// <summary>
    /// Progress is the share of life already removed: with 120 life spawned and 30 left, 1 - 30/120
    /// = 0.75. It stays 0 while a level is loading or before any total is known.
    /// </summary>
    private float GetLevelPercent()
    {
        float result = 0;
        if (!levelIsLoading)
        {
            if (currentRealTotalLife > 0)
                result = 1f - (float)(blockSpawner.GetTotalBlocksLife() / currentRealTotalLife);
            else if (currentTotalLife > 0)
                result = 1f - (float)(blockSpawner.GetTotalBlocksLife() / currentTotalLife);
        }

        return Mathf.Clamp01(result);
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    /// <summary>
    /// Exponential growth: with base life 10 and multiplier 1.2, level 2 gets 10 * 1.44 = 14.4.
    /// </summary>
    private double GetTotalLife(int level)
    {
        return GameManager.GameSettings.BlocksBaseLife * Math.Pow(GameManager.GameSettings.BlocksLifeMultiplier, level);
    }

    public void RegenerateLevel()
    {
        blockSpawner.DestroyAllBlocks();
        GenerateCurrentLevel();
    }

    /// <summary>
    /// Adds one block worth one batch share of the current level's life, without changing the
    /// recorded totals.
    /// </summary>
    public void CreateBlock()
    {
        int blocksCount = UnityEngine.Random.Range(MinBlocksCount, MaxBlocksCount);
        blockSpawner.CreateBlocks(1, GetTotalLife(currentLevel) / blocksCount);
    }

    private IEnumerator DelayNextLevelCoroutine()
    {
        // Listeners receive the index of the level just cleared, since SetLevel raises it
        // afterwards.
        if (OnLevelComplete != null)
            OnLevelComplete.Invoke(currentLevel);

        SetLevel(currentLevel + 1);

        // TrackCustomEvent
        Dictionary<string, object> props = new Dictionary<string, object>();
        props.Add("Level Number", currentLevel);
        VoodooSauce.TrackCustomEvent("Level Achieved", props);

        // TrackTenjinCustomEvent
        if (currentLevel == 10)
            VoodooSauce.TrackTenjinCustomEvent("10_level_achieved");
        else if (currentLevel == 20)
            VoodooSauce.TrackTenjinCustomEvent("20_level_achieved");
        else if (currentLevel == 40)
            VoodooSauce.TrackTenjinCustomEvent("40_level_achieved");
        else if (currentLevel == 50)
            VoodooSauce.TrackTenjinCustomEvent("50_level_achieved");
        else if (currentLevel == 100)
            VoodooSauce.TrackTenjinCustomEvent("100_level_achieved");

        // nextLevelCoroutine stays set until the new batch is requested, so DelayNextLevel ignores
        // any further clear signal that arrives in between.
        yield return new WaitForSeconds(0.5f);

        GenerateCurrentLevel();
        nextLevelCoroutine = null;
    }

    private void DelayNextLevel()
    {
        if (nextLevelCoroutine != null)
            return;

        nextLevelCoroutine = StartCoroutine(DelayNextLevelCoroutine());
    }

    private void GenerateCurrentLevel()
    {
        GameUIManager.Instance.SetProgress(0f);
        // Marks the level as loading so progress reads 0 until UpdateInfos clears the flag when
        // the spawner reports that creation is done.
        levelIsLoading = true;

        int blocksCount = UnityEngine.Random.Range(MinBlocksCount, MaxBlocksCount);
        double blockLife = currentTotalLife / blocksCount;

        blockSpawner.CreateBlocks(blocksCount, blockLife);
    }

    /// <summary>
    /// Called through OnAllBlocksCreated. With 15 blocks of 8 life, the real total becomes 120.
    /// </summary>
    private void UpdateInfos(int expected, double blockLife, int count)
    {
        levelIsLoading = false;
        currentRealTotalLife = count * blockLife;
    }

    /// <summary>
    /// Subscribed only on a fresh game. It highlights one random block and unsubscribes itself, so
    /// only the first batch gets a tutorial.
    /// </summary>
    private void UpdateTutorial(int expected, double blockLife, int count)
    {
        Block[] blocks = FindObjectsOfType<Block>();
        if (blocks.Length > 0)
            blocks[UnityEngine.Random.Range(0, blocks.Length)].EnableTutorial();

        blockSpawner.OnAllBlocksCreated -= UpdateTutorial;
    }

    public void SaveData()
    {
        PlayerData.SaveLevelSystemData(GetLevelSystemData());
    }

    /// <summary>
    /// Each call adds the spawner handlers again, so it is meant to run once per scene.
    /// </summary>
    public void LoadData()
    {
        LevelSystemData data = PlayerData.GetLevelSystemData();

        blockSpawner.OnAllBlocksDestroyed += DelayNextLevel;
        blockSpawner.OnAllBlocksCreated += UpdateInfos;

        if (data == null)
        {
            SetLevel(0);
            GenerateCurrentLevel();
            blockSpawner.OnAllBlocksCreated += UpdateTutorial;
        }
        else
        {
            SetLevel(data.CurrentLevel);

            // Saved blocks are restored only if some exist and the save was not taken
            // mid-generation. Otherwise a fresh batch is made for the saved level.
            if (data.BlocksData.Blocks.Count > 0 && !data.LevelIsLoading)
            {
                blockSpawner.LoadBlocksFromData(data.BlocksData);
            }
            else
            {
                GenerateCurrentLevel();
            }
        }
    }

    public void Restart()
    {
        SetLevel(0);
        GenerateCurrentLevel();
        // Stop ends every coroutine, including the UI polling loop, so the loop is restarted here.
        StartCoroutine(UpdateUICoroutine());
    }

    private LevelSystemData GetLevelSystemData()
    {
        LevelSystemData levelSystemData = new LevelSystemData();
        levelSystemData.BlocksData = blockSpawner.GetBlocksData();
        levelSystemData.LevelIsLoading = levelIsLoading;
        levelSystemData.CurrentLevel = currentLevel;

        return levelSystemData;
    }

    /// <summary>
    /// Polls every 0.1 seconds rather than reacting to events, so block damage shows in the
    /// progress bar without explicit notifications.
    /// </summary>
    private IEnumerator UpdateUICoroutine()
    {
        while (true)
        {
            UpdateUI();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void UpdateUI()
    {
        int level = GetCurrentLevel() + 1;
        GameUIManager.Instance.SetLevelText(level.ToString());
        GameUIManager.Instance.SetProgress(GetLevelPercent());
    }

    public void Stop()
    {
        SetLevel(0);
        StopAllCoroutines();
        // A pending advance is stopped with the coroutines, so later clears are heard again.
        nextLevelCoroutine = null;
        blockSpawner.Stop();
    }
}

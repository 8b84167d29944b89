/*
 * Static save layer over PlayerPrefs. Ints are stored directly, and doubles as invariant-culture
 * strings. Structured records are stored as JSON through JsonUtility, under a fixed key, a ball
 * key built from the ball's id, or the type's name for the generic pair. Getters return a default
 * when the key is absent: 1 for level and revenue multiplier, 0 for the other numbers, and null
 * for records. Passing null to a record setter deletes its key instead of writing.
 */
using System.Globalization;
using UnityEngine;

public class PlayerData {

    #region Constants

    private const string LEVEL_KEY = "level";
    private const string SCORE_KEY = "score";
    private const string TOTAL_SCORE_KEY = "total_score";
    private const string TEMP_SCORE_KEY = "temp_score";
    private const string XP_KEY = "xp";
    private const string TAP_LEVEL_KEY = "tap_level";
    /// <summary>
    /// This is only a prefix; the ball's id is appended, so a ball with id b7 is stored under
    /// ball_data_b7.
    /// </summary>
    private const string BALL_DATA_KEY = "ball_data_";
    private const string BLOCKS_DATA_KEY = "blocks_data";
    private const string BALL_MANAGER_KEY = "ball_manager_data";
    private const string LEVEL_DATA_KEY = "LevelSystemData";
    private const string REVENUE_MULTIPLIER_KEY = "RevenueMultiplier";
    private const string PERMANENT_MULTIPLIER_KEY = "PermanentMultiplier";
    private const string VERSION_KEY = "GameVersion";
    private const string VERSION_NUMBER = "2.0";

    #endregion

    #region Version management

    public static void Reset() {
    }

    // Check if the game needs to be reset
    public static bool NeedReset() {
        return false;
    }

    #endregion

    #region Get + Save Methods

    public static int GetLevel() {
        // Defaults to 1 when nothing is saved, while tap level defaults to 0.
        return PlayerPrefs.GetInt(LEVEL_KEY, 1);
    }

    public static void SaveLevel(int level) {
        PlayerPrefs.SetInt(LEVEL_KEY, level);
    }

    public static double GetScore() {
        // Written and read in the invariant culture, so a save survives a change of device language.
        return double.Parse(PlayerPrefs.GetString(SCORE_KEY, "0"), CultureInfo.InvariantCulture);
    }

    public static void SaveScore(double score) {
        PlayerPrefs.SetString(SCORE_KEY, score.ToString(CultureInfo.InvariantCulture));
    }

    public static int GetRevenueMultiplier() {
        return PlayerPrefs.GetInt(REVENUE_MULTIPLIER_KEY, 1);
    }

    public static void SaveRevenueMultiplier(int mult) {
        PlayerPrefs.SetInt(REVENUE_MULTIPLIER_KEY, mult);
    }

    public static double GetTotalScore() {
        return double.Parse(PlayerPrefs.GetString(TOTAL_SCORE_KEY, "0"), CultureInfo.InvariantCulture);
    }

    public static void SaveTotalScore(double totalScore) {
        PlayerPrefs.SetString(TOTAL_SCORE_KEY, totalScore.ToString(CultureInfo.InvariantCulture));
    }

    public static double GetTempScore() {
        return double.Parse(PlayerPrefs.GetString(TEMP_SCORE_KEY, "0"), CultureInfo.InvariantCulture);
    }

    public static void SaveTempScore(double tempScore) {
        PlayerPrefs.SetString(TEMP_SCORE_KEY, tempScore.ToString(CultureInfo.InvariantCulture));
    }

    public static double GetXp() {
        return double.Parse(PlayerPrefs.GetString(XP_KEY, "0"), CultureInfo.InvariantCulture);
    }

    public static void SaveXp(double xp) {
        PlayerPrefs.SetString(XP_KEY, xp.ToString(CultureInfo.InvariantCulture));
    }

    public static BallSaveData GetBall(string ballId) {
        var key = BALL_DATA_KEY + ballId;
        if(PlayerPrefs.HasKey(key)) {
            // Fields missing from the stored JSON keep their default values on the returned
            // object.
            return JsonUtility.FromJson<BallSaveData>(PlayerPrefs.GetString(key));
        }
        return null;
    }

    public static void SaveBall(string ballId, BallSaveData data) {
        var key = BALL_DATA_KEY + ballId;
        // Null removes the entry, so the next GetBall for this id returns null.
        if(data != null) {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(data));
        } else if(PlayerPrefs.HasKey(key)) {
            PlayerPrefs.DeleteKey(key);
        }
    }

    public static BlocksData GetBlocks() {
        if(PlayerPrefs.HasKey(BLOCKS_DATA_KEY)) {
            return JsonUtility.FromJson<BlocksData>(PlayerPrefs.GetString(BLOCKS_DATA_KEY));
        }
        return null;
    }

    public static void SaveBlocks(BlocksData data) {
        if(data != null) {
            PlayerPrefs.SetString(BLOCKS_DATA_KEY, JsonUtility.ToJson(data));
        } else if(PlayerPrefs.HasKey(BLOCKS_DATA_KEY)) {
            PlayerPrefs.DeleteKey(BLOCKS_DATA_KEY);
        }
    }

    public static void Save<T>(T data) {
        // The key is the type's full name, so renaming T or moving it into a namespace changes the
        // key, and earlier saves stop loading.
        var key = typeof(T).ToString();
        if(data != null) {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(data));
        } else if(PlayerPrefs.HasKey(key)) {
            PlayerPrefs.DeleteKey(key);
        }
    }

    public static T Load<T>() {
        var key = typeof(T).ToString();
        if(PlayerPrefs.HasKey(key)) {
            return JsonUtility.FromJson<T>(PlayerPrefs.GetString(key));
        }
        // default(T) is null for class types, which callers such as BoosterManager.LoadData check
        // for.
        return default(T);
    }

    public static void SaveTapLevel(int level) {
        PlayerPrefs.SetInt(TAP_LEVEL_KEY, level);
    }

    public static int GetTapLevel() {
        return PlayerPrefs.GetInt(TAP_LEVEL_KEY, 0);
    }

    public static bool HasSeenUpgradeTutorial() {
        // Only the key's presence counts; the stored 1 is never read.
        return PlayerPrefs.HasKey("UPGRADE_TUTORIAL");
    }

    public static void UpgradeTutorialSeen() {
        PlayerPrefs.SetInt("UPGRADE_TUTORIAL", 1);
    }

    public static LevelSystemData GetLevelSystemData() {
        if(PlayerPrefs.HasKey(LEVEL_DATA_KEY)) {
            return JsonUtility.FromJson<LevelSystemData>(PlayerPrefs.GetString(LEVEL_DATA_KEY));
        }
        return null;
    }

    public static void SaveLevelSystemData(LevelSystemData data) {
        if(data != null) {
            PlayerPrefs.SetString(LEVEL_DATA_KEY, JsonUtility.ToJson(data));
        } else if(PlayerPrefs.HasKey(LEVEL_DATA_KEY)) {
            PlayerPrefs.DeleteKey(LEVEL_DATA_KEY);
        }
    }

    public static int GetPermanentMultiplier() {
        // Defaults to 0, unlike the revenue multiplier, which defaults to 1.
        return PlayerPrefs.GetInt(PERMANENT_MULTIPLIER_KEY, 0);
    }

    public static void SavePermanentMultiplier(int multiplier) {
        PlayerPrefs.SetInt(PERMANENT_MULTIPLIER_KEY, multiplier);
    }
    #endregion
}

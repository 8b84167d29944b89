/*
 * Tracks one purchasable upgrade's level and derives its cost and value from the serialized
 * UpgradeData, driving an UpgradeUI. A negative level counts as locked, and the step to level 0
 * unlocks it. Cost is computed for the next level, while value is computed for the current and
 * next levels and scaled by one plus the sum of active multipliers. Locked prestige upgrades open
 * through the level system and a confirmation screen instead of by spending score. SetUpgradeUI
 * must run before the UI methods, because only RefreshUpgradeText checks for a missing UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Upgrade
{
    [SerializeField] public UpgradeData data;

    private double _currentCost;
    private double _currentValue;
    private double _nextValue;

    private int _currentLevel;

    private UpgradeUI _ui;

    private List<int> multipliers = new List<int>();
    
    public event Action OnUpgradeBuy;

    #region multipliers

    /// <summary>
    /// Multipliers add instead of compounding: entries 2 and 3 give 1 + 5 = 6, and an empty list
    /// gives 1.
    /// </summary>
    public int GetMultiplier()
    {
        int total = 0;
        foreach (int val in multipliers)
        {
            total += val;
        }

        return 1 + total;
    }

    public void AddMultiplier(int value)
    {
        multipliers.Add(value);

        UpdateMultiplierUI();
    }

    public void RemoveMultiplier(int value)
    {
        // List.Remove drops only the first equal entry, so a value added twice has to be removed
        // twice.
        multipliers.Remove(value);

        UpdateMultiplierUI();
    }

    public void UpdateMultiplierUI()
    {
        if(multipliers.Count == 0)
        {
            _ui.SetValueTextColor(Color.white);
        }
        else
        {
            // Any active multiplier tints the value text yellow; an empty list restores white.
            _ui.SetValueTextColor(new Color(1, 210f / 255f, 9f / 255f));
        }

        UpdateUI();
    }

    #endregion

    public double GetCurrentValue()
    {
        if (_currentLevel > -1)
        {
            return _currentValue * GetMultiplier();
        }

        return 0;
    }

    public void SetLevel(int level)
    {
        _currentLevel = level;
        RefreshValues();
    }

    private void RefreshValues()
    {
        // The stored cost is the price of the level about to be bought, so at level -1 the unlock
        // price is GetCost(0), which is 0 when FirstLevelFree is set.
        _currentCost = GetCost(_currentLevel + 1);
        _currentValue = GetValue(_currentLevel);
        _nextValue = GetValue(_currentLevel + 1);
    }

    private double GetCost(int level)
    {
        if(data.FirstLevelFree && level <= 0)
        {
            return 0;
        }

        // Example: BaseCost 10, CostMultiplier 1.5 and level 2 give 10 * 2.25 = 22.5.
        return data.BaseCost * Math.Pow(data.CostMultiplier, level);
    }

    private double GetValue(int level)
    {
        if(data.PowerIsExp)
        {
            double factor = Math.Pow(data.ValueMultiplier, level);

            if(data.MinimumProgressEnabled)
            {
                // The floor guarantees at least one BaseValue unit per level: BaseValue 10,
                // multiplier 1.05 and level 4 give max(1.2155, 1.4) = 1.4, so a value of 14.
                factor = Math.Max(factor, (data.BaseValue + level)/ data.BaseValue);
            }

            return data.BaseValue * factor;
        }
        else
        {
            // Linear growth: BaseValue 5, ValueMultiplier 2 and level 3 give 11.
            return data.BaseValue + data.ValueMultiplier * level;
        }
    }

    public double GetCurrentCost()
    {
        return _currentCost;
    }

    public int GetCurrentLevel()
    {
        return _currentLevel;
    }

    public void RefreshUpgradeText()
    {
        if (_ui != null)
        {
            _ui.SetButton(CanBuyNextUpgrade());
            UpdateUpgradeArrow();
            UpdateTutorial();
        }
    }

    private Sprite GetIcon(GameObject parent)
    {
        if (data.Icon != null)
        {
            return data.Icon;
        }

        if (parent.GetComponent<SpriteRenderer>())
        {
            return parent.GetComponent<SpriteRenderer>().sprite;
        }

        return null;
    }

    public void SetUpgradeUI(GameObject parent, UpgradeUI ui, Color iconColor)
    {
        _ui = ui;
        // The UI button reaches BuyUpgrade through this callback.
        _ui.SetUpgradeCallback(BuyUpgrade);
        _ui.SetIcon(GetIcon(parent), iconColor);
        _ui.SetName(data.Name);

        UpdateUI();
    }

    private bool CanBuyNextUpgrade()
    {
        if (data.IsPrestige && !IsUnlocked())
        {
            // A locked prestige upgrade ignores score and becomes buyable once the next level
            // number reaches PrestigeLevelUnlock: current level 4 with an unlock of 5 passes.
            return LevelSystem.Instance.GetCurrentLevel() + 1 >= data.PrestigeLevelUnlock;
        }
        
        return ScoreManager.Instance.GetScore() >= _currentCost;
    }

    #region buy

    private void OnUnlock()
    {
        UpdateMultiplierUI();
        BallsManager.Instance.UpdateUI();
    }

    /// <summary>
    /// return true if the transaction was successfull, else false
    /// </summary>
    private bool BuyUpgrade()
    {
        if (CanBuyNextUpgrade())
        {
            if(data.IsPrestige && !IsUnlocked())
            {
                // The prestige level-up runs only after the player confirms and PrestigeManager
                // receives ApplyLevelup to run. True is still returned at once, before any
                // confirmation.
                WarningScreen.Show(() =>
                {
                    PrestigeManager.Instance.DestroyEverything(ApplyLevelup);
                });
            }
            else
            {
                // Score is charged at the current cost before RefreshValues replaces it with the
                // price of the following level.
                ScoreManager.Instance.RemoveScore(_currentCost);
                ApplyLevelup();
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    private void ApplyLevelup()
    {
        // Listeners run before the level changes, so they still see the old level.
        OnUpgradeBuy?.Invoke();

        _currentLevel++;

        // Only the step from -1 to 0 counts as an unlock, which refreshes the multiplier colour
        // and the balls UI.
        if(_currentLevel == 0)
        {
            OnUnlock();
        }

        RefreshValues();
        UpdateUI();
    }

    #endregion

    public void Display()
    {
        _ui.gameObject.SetActive(true);
        UpdateUI();
    }

    public void Hide()
    {
        _ui.gameObject.SetActive(false);
    }

    private void UpdateTutorial()
    {
        bool hideTutorial = true;
        // TutorialTexts is indexed in parallel with TutorialLevels. The first entry that matches
        // the current level while the upgrade is affordable shows its text; if none matches, the
        // tutorial is hidden.
        for (int i = 0; i < data.TutorialLevels.Length; i++)
        {
            int tryLevel = data.TutorialLevels[i];
            if (_currentLevel == tryLevel && CanBuyNextUpgrade())
            {
                _ui.DisplayTutorial(data.TutorialTexts[i]);
                hideTutorial = false;
                break;
            }
        }

        if (hideTutorial)
        {
            _ui.HideTutorial();
        }
    }

    private void UpdateUpgradeArrow()
    {
        // The first argument tells the UI whether the upgrade is still locked.
        _ui.SetUpgradeArrow(_currentLevel < 0, CanBuyNextUpgrade());
    }

    #region update ui

    public void UpdateUI()
    {
        UpdateTutorial();
        UpdateUpgradeArrow();
        if (!IsUnlocked())
        {
            if(data.IsPrestige)
            {
                // Locked upgrades preview the level-0 value with the current multipliers:
                // BaseValue 10 and a single multiplier of 1 show 20.
                _ui.SetAsLockedPrestige(data.PrestigeLevelUnlock, GetValue(0) * GetMultiplier());
            }
            else
            {
                _ui.SetAsLocked(_currentCost, GetValue(0) * GetMultiplier());
            }
        }
        else
        {
            _ui.SetCurrentValue(GetCurrentValue());
            _ui.SetLevel(_currentLevel + 1);

            if(data.IsPrestige)
            {
                _ui.SetUpgradeText(_currentCost, GetCurrentValue(), _nextValue * GetMultiplier());
            }
            else
            {
                _ui.SetUpgradeText(_currentCost, GetCurrentValue(), _nextValue * GetMultiplier());
            }
        }
    }

    private bool IsUnlocked()
    {
        return _currentLevel > -1;
    }

    #endregion
}

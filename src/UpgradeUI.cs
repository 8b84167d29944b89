/*
 * Fills one upgrade row: name, level, current value, buy-button text and icon, an optional
 * tutorial bubble and an UpgradeArrow indicator. Callers push each value through the setters. The
 * buy-button text comes from the standardCostBtnText template, or from a fixed "Lvl" label for
 * prestige rows. Locked rows clear the level and, when NewUpgrade is set, preview the power in
 * grey.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeUI : MonoBehaviour
{

    [SerializeField] Text NameText;
    [SerializeField] Text LevelText;
    [SerializeField] TextMeshProUGUI BuyButtonText;
    [SerializeField] Button BuyButton;
    [SerializeField] ButtonEvents ButtonEvents;
    [SerializeField] Image Icon;
    [SerializeField] Image UpgradeIcon;
    [SerializeField] UpgradeArrow UpgradeArrow;
    [SerializeField] Text CurrentValueText;
    [SerializeField] GameObject Tutorial;
    [SerializeField] Text TutorialText;
    [SerializeField] bool NewUpgrade;

    [Header("Localization")]
    [SerializeField] LocalizedString lvlString;

    /// <summary>
    /// Format template: {0} is the cost, {1} the current value and {2} the next value, each given
    /// as ToShortString.
    /// </summary>
    [Multiline]
    [SerializeField] string standardCostBtnText;

    private Coroutine _upgradeTutorialCoroutine;
    private int _buttonsHits = 0;

    public void SetUpgradeCallback(System.Func<bool> buyCallback)
    {
        // Uses +=, so each call adds another handler to ButtonEvents.Callback; none are removed
        // here.
        ButtonEvents.Callback += buyCallback;
    }

    public void SetName(string name)
    {
        NameText.text = name;
    }

    public void SetName(LocalizedString name)
    {
        SetName(name.GetTranslatedItem());
        // A TranslationTextUI is added on every call, so calling this twice leaves two of them on
        // the label.
        var translation = NameText.gameObject.AddComponent<TranslationTextUI>();
        translation.SetItem(name);
    }

    public void SetLevel(int level)
    {
        if (LevelText != null)
            LevelText.text = string.Format(lvlString.GetTranslatedItem(), level);
    }

    public void SetButton(bool interactable)
    {
        BuyButton.interactable = interactable;
    }

    public void SetCurrentValue(double value)
    {
        if (CurrentValueText != null)
            CurrentValueText.text = value.ToShortString();
    }

    public void SetValueTextColor(Color color)
    {
        if (CurrentValueText != null)
            CurrentValueText.color = color;
    }

    public void SetUpgradeText(double cost, double current, double next)
    {
        BuyButtonText.text = string.Format(standardCostBtnText, cost.ToShortString(), current.ToShortString(), next.ToShortString());
    }

    public void SetPrestigeUpgradeText( int level)
    {
        // The prestige label is a fixed English format, not a localized string.
        BuyButtonText.text = string.Format("Lvl {0}", level);
    }

    public void SetIcon(Sprite icon, Color color)
    {
        Icon.sprite = icon;
        Icon.color = color;
    }

    public void DisplayTutorial(string text)
    {
        if (Tutorial == null)
            return;

        // Only an exactly empty string hides the bubble; a null string takes the show path.
        if (text != string.Empty)
        {
            Tutorial.SetActive(true);
            TutorialText.text = text;
        }
        else
            HideTutorial();

    }

    public void HideTutorial()
    {
        if (Tutorial != null)
        {
            Tutorial.SetActive(false);
        }
    }

    public void SetUpgradeArrow(bool locked, bool canbuy)
    {
        // For locked rows, canbuy picks the unlock or lock sprite as well as the color; for
        // unlocked rows it picks only the arrow's color.
        if (locked)
        {
            this.UpgradeArrow.SetUpgradeLock(canbuy);
        }
        else
        {
            this.UpgradeArrow.SetUpgradeArrow(canbuy);
        }
    }

    public void SetAsLocked(double cost, double power)
    {
        LevelText.text = string.Empty;
        if (CurrentValueText != null && NewUpgrade)
        {
            CurrentValueText.text = power.ToShortString();
            // Grey (0.4, 0.4, 0.4) marks a preview of the power the upgrade would give. Without
            // NewUpgrade, the value is cleared and reset to white.
            CurrentValueText.color = new Color(0.4f, 0.4f, 0.4f);
        }
        else if (CurrentValueText != null)
        {
            CurrentValueText.text = string.Empty;
            CurrentValueText.color = Color.white;
        }
        // The same template serves SetUpgradeText, so all three slots are filled: nothing yet, then
        // the power the first level gives.
        BuyButtonText.text = string.Format(standardCostBtnText, cost.ToShortString(), 0d.ToShortString(), power.ToShortString());
    }

    public void HideButton()
    {
        BuyButton.gameObject.SetActive(false);
    }

    public void SetAsLockedPrestige(int level, double power)
    {
        LevelText.text = string.Empty;
        if (CurrentValueText != null && NewUpgrade)
        {
            CurrentValueText.text = power.ToShortString();
            // Same preview rule as SetAsLocked, but the button shows the level instead of cost
            // values.
            CurrentValueText.color = new Color(0.4f, 0.4f, 0.4f);
        }
        else if (CurrentValueText != null)
        {
            CurrentValueText.text = string.Empty;
            CurrentValueText.color = Color.white;
        }
        SetPrestigeUpgradeText(level);
    }

}

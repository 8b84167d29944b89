/*
 * Runs a one-time hint: when level 2 is completed it restyles the booster button with the given
 * sprite and colors, and when tab 1 is next opened it records the hint as seen in PlayerPrefs and
 * removes itself. Only the key's presence is checked, so the stored value does not matter.
 */
using UnityEngine;

public class BoosterTutorial : MonoBehaviour
{

    [SerializeField]
    private UnityEngine.UI.Image boosterButton;

    [SerializeField]
    private UnityEngine.UI.Text boosterText;

    [SerializeField]
    private GameObject tutorialPosition;

    [SerializeField]
    private Color textColor;

    [SerializeField]
    private Color buttonColor;

    [SerializeField]
    private Sprite buttonImage;

    [SerializeField]
    private LevelSystem levelSystem;

    [SerializeField]
    private TabsManager tabsManager;

    const string k_BoosterTutorialWatched = "BoosterTutorialWatched";

    void Awake()
    {
        // Destroy takes effect at the end of the frame, so OnEnable still subscribes and OnDisable
        // unsubscribes when the component goes.
        if (HasWatchedBoosterTutorial())
        {
            Destroy(this);
        }
    }

    void OnEnable()
    {
        levelSystem.OnLevelComplete += MakeBoosterButtonGlow;
        tabsManager.OnTabOpen += RemoveBoosterGlow;
    }

    void OnDisable()
    {
        levelSystem.OnLevelComplete -= MakeBoosterButtonGlow;
        tabsManager.OnTabOpen -= RemoveBoosterGlow;
    }

    private void SetBoosterTutorialWatched()
    {
        PlayerPrefs.SetString(k_BoosterTutorialWatched, "true");
    }

    public bool HasWatchedBoosterTutorial()
    {
        return PlayerPrefs.HasKey(k_BoosterTutorialWatched);
    }

    private void RemoveBoosterGlow(int tab)
    {
        if (tab != 1)
        {
            return;
        }
        // Reapplies the open-tab styling to tab 1's button before the component is removed.
        tabsManager.EnableButton(tab);
        DisplayBoosterTutorial();
    }

    private void MakeBoosterButtonGlow(int level)
    {
        if (level != 2)
        {
            return;
        }
        boosterButton.sprite = buttonImage;
        boosterButton.color = buttonColor;
        boosterText.color = textColor;
    }

    private void DisplayBoosterTutorial()
    {
        SetBoosterTutorialWatched();
        Destroy(this);
    }
}

/*
 * Sets a booster button's look from outside calls: SetActive and SetInactive toggle clickability
 * and icon color, SetBoost and SetExtend pick the button label, and SetTimeLeft or SetDescription
 * fill the shared description text. SetActive leaves the label alone, so after SetInactive a
 * caller must also call SetBoost or SetExtend to replace the unavailable text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterBtn : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Text descText;

    [SerializeField]
    UnityEngine.UI.Button btn;

    [SerializeField]
    UnityEngine.UI.Image btnImage;

    [SerializeField]
    UnityEngine.UI.Text btnText;

    [SerializeField]
    UnityEngine.UI.Image btnIcon;

    [SerializeField]
    Color iconActiveColor;

    [SerializeField]
    Color iconInactiveColor;

    [SerializeField]
    Color descInactiveColor;

    [SerializeField]
    UnityEngine.UI.Text boosterName;

    [SerializeField]
    LocalizedString extendString;

    [SerializeField]
    LocalizedString boostString;

    [SerializeField]
    LocalizedString unavailableString;

    [SerializeField]
    LocalizedString boosterNameString;

    public void SetName(float multiplier)
    {
        // Example: a multiplier of 2 gives the translated name followed by " x2".
        boosterName.text = boosterNameString.GetTranslatedItem() + " x" + multiplier;
    }

    public void SetInactive()
    {
        btn.interactable = false;
        btnIcon.color = iconInactiveColor;
        btnText.text = unavailableString.GetTranslatedItem();
    }

    public void SetTimeLeft(string time)
    {
        // White marks a running timer; SetDescription switches the same text to descInactiveColor.
        descText.color = Color.white;
        descText.text = time;
    }

    public void SetDescription(string desc)
    {
        descText.color = descInactiveColor;
        descText.text = desc;
    }

    public void SetActive()
    {
        btn.interactable = true;
        btnIcon.color = iconActiveColor;
    }

    public void SetBoost()
    {
        btnText.text = boostString.GetTranslatedItem();
    }

    public void SetExtend()
    {
        btnText.text = extendString.GetTranslatedItem();
    }
}

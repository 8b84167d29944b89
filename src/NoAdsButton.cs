/*
 * Keeps the no-ads purchase button, and an optional restore button, in step with the store. Both
 * stay disabled with a not-connected label until IdleBallsPurchaseDelegate reports a connection.
 * After that the no-ads button is either buyable with its price, or shown as purchased when
 * VoodooSauce.IsPremium is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsButton : MonoBehaviour
{
    [SerializeField] Button button;
    [SerializeField] Text priceText;

    [SerializeField] Text btnText;
    [SerializeField] Image btnIcon;
    [SerializeField] Color purchasedColor;
    [SerializeField] Color notPurchasedColor;

    [SerializeField] Button restoreButton;
    [SerializeField] Text restoreBtnText;
    [SerializeField] Image restoreBtnIcon;

    [SerializeField] LocalizedString buyString;
    [SerializeField] LocalizedString purchasedString;
    [SerializeField] LocalizedString restoreString;
    [SerializeField] LocalizedString notConnectedString;

    void Start()
    {
        button.onClick.AddListener(IdleBallsPurchaseDelegate.BuyNoAds);
        // Subscribing before checking StoreConnected means a later connection still refreshes the
        // button, while an existing connection is applied at once.
        IdleBallsPurchaseDelegate.OnStoreConnect += SetAsConnected;
        if (IdleBallsPurchaseDelegate.StoreConnected)
            SetAsConnected();
        else
            SetAsNotConnected();
    }

    void SetAsNotPurchased()
    {
        button.interactable = true;
        btnText.text = buyString.GetTranslatedItem();
        btnIcon.color = notPurchasedColor;
        priceText.text = IdleBallsPurchaseDelegate.GetNoAdsPrice();
    }

    void SetAsPurchased()
    {
        button.interactable = false;
        btnText.text = purchasedString.GetTranslatedItem();
        btnIcon.color = purchasedColor;
        // The price stays visible after purchase; only the label, color and interactivity differ
        // from the not-purchased state.
        priceText.text = IdleBallsPurchaseDelegate.GetNoAdsPrice();
    }

    void SetAsConnected()
    {
        if (VoodooSauce.IsPremium())
            SetAsPurchased();
        else
            SetAsNotPurchased();

        // The restore button is optional; without it, only the no-ads button changes.
        if (restoreButton != null)
        {
            restoreButton.interactable = true;
            restoreBtnText.text = restoreString.GetTranslatedItem();
            restoreBtnIcon.color = notPurchasedColor;
        }
    }

    void SetAsNotConnected()
    {
        button.interactable = false;
        btnText.text = notConnectedString.GetTranslatedItem();
        // purchasedColor also serves as the disabled tint, so a not-connected button looks like a
        // purchased one.
        btnIcon.color = purchasedColor;
        priceText.text = string.Empty;

        if (restoreButton != null)
        {
            restoreButton.interactable = false;
            restoreBtnText.text = notConnectedString.GetTranslatedItem();
            restoreBtnIcon.color = purchasedColor;
        }
    }

}

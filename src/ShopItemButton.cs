/*
 * Displays one shop entry (icon, cost, name) and forwards clicks to callbacks added by the caller.
 * The interactable property pairs the button state with the cart icon tint.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemButton : MonoBehaviour {

    [SerializeField] Image icon;
    [SerializeField] Text cost;
    [SerializeField] Button button;
    [SerializeField] Text nameText;

    [SerializeField] Image cartIcon;
    [SerializeField] Color cartIconColor;
    [SerializeField] Color cartIconDisabledColor;

    private ShopItem item;

    public bool interactable
    {
        get
        {
            return button.interactable;
        }
        set
        {
            button.interactable = value;
            cartIcon.color = value ? cartIconColor : cartIconDisabledColor;
        }
    }

    public void SetItem(ShopItem item)
    {
        icon.sprite = item.Icon;
        // Costs from a ShopItem get a "C" suffix, so 50 becomes "50C"; SetInfo and SetCost use the
        // given string as it is.
        cost.text = item.Cost + "C";
        nameText.text = item.Name;
        button.interactable = true;
        this.item = item;
    }

    /// <summary>
    /// Does not store an item, so GetItem still returns whatever SetItem last stored, or null.
    /// </summary>
    public void SetInfo(string name, string price, Sprite img)
    {
        icon.sprite = img;
        cost.text = price;
        nameText.text = name;
        button.interactable = true;
    }

    public void SetButtonCallback(UnityEngine.Events.UnityAction callback)
    {
        this.button.onClick.AddListener(callback);
    }

    public void SetCost(string price)
    {
        cost.text = price;
    }


    public ShopItem GetItem()
    {
        return item;
    }

}

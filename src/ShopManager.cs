/*
 * Builds and runs the shop: Start loads the saved balance, creates an optional Remove Ads button
 * and one button per configured item under type labels, and gives each a purchase callback.
 * Currency items go through the real-money purchase delegate; multiplier and timewarp items spend
 * the balance. Balance changes go through AddCurrency or RemoveCurrency, which raise
 * OnCurrencyChange so spend buttons re-check affordability, then persist to PlayerPrefs and
 * refresh the text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
	public static ShopManager Instance;

	private int currency;

	private const string k_totalCurrency = "idleballs_total_currency";

	[SerializeField]
	private Text currencyText;

	[SerializeField]
	private RectTransform buttonsContent;

	[SerializeField]
	private ShopItemButton buttonPrefab;

	[SerializeField]
	private ShopLabel labelPrefab;

	[SerializeField]
	private bool createNoAdsButton = true;

	private ShopItemButton noAdsButton;

	private List<ShopItemButton> buttons;

	private ShopLabel multiplierLabel;

	private event System.Action<int> OnCurrencyChange;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		IdleBallsPurchaseDelegate.OnStoreConnect += UpdateCost;
		ScoreManager.OnMultiplierChange += UpdateMultiplierLabel;
		this.OnCurrencyChange += UpdateShopItemButtons;
		buttons = new List<ShopItemButton>();
		currency = PlayerPrefs.GetInt(k_totalCurrency, 0);
		RefreshUI();
		if (createNoAdsButton)
		{
			ShopItemButton shopItemButton = Object.Instantiate(buttonPrefab);
			shopItemButton.transform.SetParent(buttonsContent, false);
			shopItemButton.SetInfo("Remove Ads", IdleBallsPurchaseDelegate.GetNoAdsPrice(), GameManager.GameSettings.ShopNoAdsIcon);
			shopItemButton.SetButtonCallback(IdleBallsPurchaseDelegate.BuyNoAds);
			noAdsButton = shopItemButton;
		}
		// A label is added whenever the type differs from the previous item's, seeded with
		// Timewarp: items Currency, Currency, Multiplier, Timewarp get labels before the first
		// Currency, the Multiplier and the Timewarp, but a list starting with Timewarp gets none
		// over its first group.
		ShopItem.ItemType itemType = ShopItem.ItemType.Timewarp;
		foreach (ShopItem shopItem in GameManager.GameSettings.ShopItems)
		{
			if (itemType != shopItem.Type)
			{
				itemType = shopItem.Type;
				ShopLabel shopLabel = Object.Instantiate(labelPrefab);
				shopLabel.transform.SetParent(buttonsContent, false);
				switch (itemType)
				{
				case ShopItem.ItemType.Currency:
					shopLabel.SetLabel("Currency");
					break;
				case ShopItem.ItemType.Timewarp:
					shopLabel.SetLabel("Timewarps");
					break;
				case ShopItem.ItemType.Multiplier:
					// This label gets its text later, from UpdateMultiplierLabel when ScoreManager
					// reports a multiplier.
					multiplierLabel = shopLabel;
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
				}
			}
			ShopItemButton itemButton = Object.Instantiate(buttonPrefab);
			itemButton.transform.SetParent(buttonsContent, false);
			itemButton.SetItem(shopItem);
			buttons.Add(itemButton);
			switch (shopItem.Type)
			{
			case ShopItem.ItemType.Currency:
			{
				// Here Cost is the number handed to the purchase delegate; PurchaseCurrency later
				// finds the item by that same number.
				string itemPrice = IdleBallsPurchaseDelegate.GetCurrencyPrice(shopItem.Cost);
				itemButton.SetCost(itemPrice);
				ShopItem item = shopItem;
				itemButton.SetButtonCallback(delegate
				{
					IdleBallsPurchaseDelegate.BuyCurrency(item.Cost);
				});
				break;
			}
			case ShopItem.ItemType.Multiplier:
			{
				ShopItem item = shopItem;
				itemButton.SetButtonCallback(delegate
				{
					BuyMultiplier(item.Cost, item.Value);
				});
				break;
			}
			case ShopItem.ItemType.Timewarp:
			{
				ShopItem item = shopItem;
				itemButton.SetButtonCallback(delegate
				{
					BuyTimewarp(item.Cost, item.Value);
				});
				break;
			}
			default:
				throw new System.ArgumentOutOfRangeException();
			}
		}
		// Raising the event once after all buttons exist sets each spend button's initial
		// interactable state.
		if (this.OnCurrencyChange != null)
		{
			this.OnCurrencyChange(currency);
		}
	}

	private void UpdateShopItemButtons(int currency)
	{
		foreach (ShopItemButton button in buttons)
		{
			// Currency buttons are skipped; others are enabled only when the balance covers the
			// cost, e.g. 120 enables a 100 item and the remaining 20 after buying it disables it.
			if (button.GetItem().Type != ShopItem.ItemType.Currency)
			{
				button.interactable = currency >= button.GetItem().Cost;
			}
		}
	}

	private void UpdateMultiplierLabel(int multiplier)
	{
		multiplierLabel.SetLabel("Multipliers", string.Format("Total multiplier: <color='green'>X{0}</color>", multiplier));
	}

	/// <summary>
	/// Runs on store connect and rewrites every real-money price string, Remove Ads included, from
	/// the delegate.
	/// </summary>
	private void UpdateCost()
	{
		foreach (ShopItemButton button in buttons)
		{
			if (button.GetItem().Type == ShopItem.ItemType.Currency)
			{
				button.SetCost(IdleBallsPurchaseDelegate.GetCurrencyPrice(button.GetItem().Cost));
			}
		}
		if (noAdsButton)
		{
			noAdsButton.SetCost(IdleBallsPurchaseDelegate.GetNoAdsPrice());
		}
	}

	private void BuyMultiplier(int cost, int value)
	{
		if (cost <= currency)
		{
			RemoveCurrency(cost);
			ScoreManager.Instance.IncreasePermanentMultiplier(value);
		}
	}

	private void BuyTimewarp(int cost, int value)
	{
		// Nothing is bought, and no currency spent, while passive income per second is zero or
		// less.
		if (PassiveGeneration.Instance.GetIncomePerSecond() <= 0.0)
		{
			return;
		}
		if (cost <= currency)
		{
			RemoveCurrency(cost);
			if (NavBar.Instance)
			{
				NavBar.Instance.CloseCurrentMenu();
			}
			// value is in hours: 2 gives 7200 seconds of income and the header "After 2 hours, you
			// have earned:".
			PassiveGeneration.Instance.DisplayRewardWithHeader(value * 3600, "After " + value + " hours, you have earned:", false);
		}
	}

	private ShopItem GetCurrencyItemByIndex(int index)
	{
		return GameManager.GameSettings.ShopItems.FirstOrDefault((ShopItem item) => item.Type == ShopItem.ItemType.Currency && item.Cost == index);
	}

	public void PurchaseCurrency(int index)
	{
		ShopItem currencyItemByIndex = GetCurrencyItemByIndex(index);
		// index must equal the Cost of a configured currency item; that item's Value is added to
		// the balance.
		AddCurrency(currencyItemByIndex.Value);
	}

	private void Save()
	{
		PlayerPrefs.SetInt(k_totalCurrency, currency);
		RefreshUI();
	}

	private void AddCurrency(int amount)
	{
		currency += amount;
		if (this.OnCurrencyChange != null)
		{
			this.OnCurrencyChange(currency);
		}
		Save();
	}

	private void RemoveCurrency(int amount)
	{
		// No check here: callers must verify cost <= currency first, as BuyMultiplier and
		// BuyTimewarp do.
		currency -= amount;
		if (this.OnCurrencyChange != null)
		{
			this.OnCurrencyChange(currency);
		}
		Save();
	}

	private void RefreshUI()
	{
		if (currencyText != null)
		{
			currencyText.text = currency.ToString();
		}
	}
}

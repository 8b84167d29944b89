/*
 * Runs a tab bar where tabButtons[i] opens tabs[i], so both arrays must line up by index. Opening
 * a tab closes the one recorded as current, shows the new one, styles its button as active and
 * raises OnTabOpen with its index; the static Enable and Disable act on the last-awakened
 * instance.
 */
using System;
using UnityEngine;
public class TabsManager : MonoBehaviour
{
	public static TabsManager Instance;

	[SerializeField] UnityEngine.UI.Button[] tabButtons;

	[SerializeField] GameObject[] tabs;

	[SerializeField] Color inactiveButtonColor;

	[SerializeField] Color inactiveTextColor;

	[SerializeField] Color activeButtonColor;

	[SerializeField] Color activeTextColor;

	int currentOpenedTab;

	public event Action<int> OnTabOpen;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		SetupBtnCallbacks();
	}

	void SetupBtnCallbacks()
	{
		for (int i = 0; i < tabButtons.Length; i++)
		{
			var index = i;
			// index is a per-iteration copy, so each button opens its own tab rather than the
			// final loop value.
			tabButtons[index].onClick.AddListener(() => OpenTab(index));
		}
	}

	public void CloseTabs()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			CloseTab(i);
		}
	}

	void CloseTab(int index)
	{
		tabs[index].SetActive(false);
		DisableButton(index);
	}

	void DisableButton(int index)
	{
		var button = tabButtons[index];
		// Closed tabs' buttons stay clickable so they can be opened; EnableButton makes the open
		// tab's button unclickable.
		button.interactable = true;
		button.GetComponent<UnityEngine.UI.Image>().color = inactiveButtonColor;

		// Buttons with a Text child get it recolored; the others recolor the first child's Image
		// instead.
		if (button.GetComponentInChildren<UnityEngine.UI.Text>())
		{
			button.GetComponentInChildren<UnityEngine.UI.Text>().color = inactiveTextColor;
		}
		else
		{
			button.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = inactiveTextColor;
		}
	}


	public void EnableButton(int index)
	{
		var button = tabButtons[index];
		button.interactable = false;
		button.GetComponent<UnityEngine.UI.Image>().color = activeButtonColor;

		if (button.GetComponentInChildren<UnityEngine.UI.Text>())
		{
			button.GetComponentInChildren<UnityEngine.UI.Text>().color = activeTextColor;
		}
		else
		{
			button.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = activeTextColor;
		}
	}

	public void OpenTab(int index)
	{
		// currentOpenedTab starts at 0, so the first open also closes tab 0.
		CloseTab(currentOpenedTab);
		currentOpenedTab = index;
		tabs[currentOpenedTab].SetActive(true);
		EnableButton(currentOpenedTab);
		if (OnTabOpen != null)
		{
			OnTabOpen(currentOpenedTab);
		}
	}

	public static void Enable()
	{
		if (Instance == null)
		{
			return;
		}
		Instance.CloseTabs();
		Instance.OpenTab(0);
	}

	public static void Disable()
	{
		if (Instance == null)
		{
			return;
		}
		foreach (var button in Instance.tabButtons)
		{
			button.interactable = false;
		}
	}
}

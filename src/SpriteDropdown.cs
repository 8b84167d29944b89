/*
 * Dropdown of sprite buttons built from a template object. SetupList puts a null entry first,
 * clones the template once per entry, and then destroys the template. Each button reports its
 * entry's sprite through OnItemSelect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class SpriteDropdown : MonoBehaviour {

	[SerializeField] GameObject optionsContainer = null;
	[SerializeField] Transform mainObjectContainer = null;
	[SerializeField] GameObject template = null;
	[SerializeField] UnityEventSprite OnItemSelect = null;

	List<Sprite> spriteList;

	private void Start()
	{
		// Moves the options panel to sit right after the main object among its siblings, and
		// prefixes the panel's name with the parent's name so panels from several rows keep
		// distinct names.
		optionsContainer.name = transform.parent.name + "_" + optionsContainer.name;
		optionsContainer.transform.SetParent(mainObjectContainer.transform.parent);
		optionsContainer.transform.SetSiblingIndex(mainObjectContainer.GetSiblingIndex() + 1);
	}

	public void SetupList(Sprite[] list)
	{
		spriteList = new List<Sprite>(list);
		// Index 0 is null and is shown with DEFAULT_SPRITE, so choosing it sends null to
		// OnItemSelect; list item k sits at index k + 1.
		spriteList.Insert(0, null);

		int index = 0;
		foreach(Sprite sprite in spriteList)
		{
			CreateItem(sprite, index++);
		}

		// The template is destroyed once every entry has been cloned from it.
		Destroy(template);
	}

	private void CreateItem(Sprite sprite, int index)
	{
		GameObject newOption = Instantiate<GameObject>(template);
		newOption.transform.SetParent(template.transform.parent);

		if(sprite == null)
		{
			sprite = DebugMenu.DEFAULT_SPRITE;
		}

		newOption.transform.GetChild(0).GetComponentInChildren<Image>().sprite = sprite;

		// Each listener captures its own index, and SelectItem looks the sprite up in spriteList
		// at click time.
		newOption.transform.GetComponentInChildren<Button>().onClick.AddListener(() => {
			SelectItem(index);
		});
	}

	private void SelectItem(int index)
	{
		if(OnItemSelect != null)
		{
			OnItemSelect.Invoke(spriteList[index]);
		}
	}

	public void ToggleOptions()
	{
		optionsContainer.SetActive(!optionsContainer.activeSelf);
	}
}

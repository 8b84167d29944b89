/*
 * Fills the required Text with its LocalizedString on Start. SetItem does not change the text on
 * its own, so Apply must be called afterward.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TranslationTextUI : MonoBehaviour
{
	[SerializeField]
	private LocalizedString item;

	private void Start()
	{
		Apply();
	}

	public void SetItem(LocalizedString value)
	{
		item = value;
	}

	public void Apply()
	{
		GetComponent<Text>().text = item.GetTranslatedItem();
	}
}

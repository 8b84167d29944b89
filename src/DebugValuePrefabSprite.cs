/*
 * Sprite row for a DebugValue<Sprite>: binding fills the SpriteDropdown from the serialized sprite
 * list and applies the current sprite again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class DebugValuePrefabSprite : DebugValuePrefab {

	[SerializeField] SpriteDropdown spriteDropdown = null;
	[SerializeField] Sprite[] spriteList = null;
	[SerializeField] UnityEventSprite OnSpriteChange = null;

	public override void SetDebugValue(DebugValue value)
	{
		base.SetDebugValue(value);

		spriteDropdown.SetupList(spriteList);
		// Sends the current value through SetSprite, which passes it to the setter once more and
		// so raises its change callbacks again.
		SetSprite((value as DebugValue<Sprite>).GetValue());
	}

	public void SetSprite(Sprite newSprite)
	{
		(value as DebugValue<Sprite>).SetValue(newSprite);

		// Reads the value back so the preview shows what the setter kept; a null value is shown as
		// DEFAULT_SPRITE.
		newSprite = (value as DebugValue<Sprite>).GetValue();

		if(OnSpriteChange != null)
		{
			if(newSprite == null)
			{
				OnSpriteChange.Invoke(DebugMenu.DEFAULT_SPRITE);
			}
			else
			{
				OnSpriteChange.Invoke(newSprite);
			}
			
		}
	}
}

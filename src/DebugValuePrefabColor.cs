/*
 * Color row for a DebugValue<Color> that takes hex text. PreviewColor shows a parsed color without
 * storing it, while SetColor stores it and then redisplays the stored value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class DebugValuePrefabColor : DebugValuePrefab {

	[SerializeField] UnityEventColor OnColorChange = null;
	[SerializeField] UnityEventString OnColorStringChange = null;
	[SerializeField] UnityEventSprite OnSpriteChange = null;

	public override void SetDebugValue(DebugValue value)
	{
		base.SetDebugValue(value);

		Color color = (value as DebugValue<Color>).GetValue();

		UpdateColor(color, true);
	}

	private void UpdateColor(Color color, bool updateText = true)
	{
		// A color with alpha 0 is shown as white with the transparent-pattern sprite, while any
		// alpha above 0 clears the sprite.
		if(color.a > 0)
		{
			if(OnColorChange != null)
			{
				OnColorChange.Invoke(color);
			}

			if(OnSpriteChange != null)
			{
				OnSpriteChange.Invoke(null);
			}
		}
		else
		{
			if(OnColorChange != null)
			{
				OnColorChange.Invoke(Color.white);
			}

			if(OnSpriteChange != null)
			{
				OnSpriteChange.Invoke(DebugMenu.TRANSPARENT_COLOR_SPRITE);
			}
		}

		if(updateText)
		{
			if(OnColorStringChange != null)
			{
				// The text is RRGGBBAA without '#'; opaque red gives "FF0000FF".
				OnColorStringChange.Invoke(ColorUtility.ToHtmlStringRGBA(color));
			}
		}
	}

	public void PreviewColor(string colorHex)
	{
		// TryParseHtmlString reads hex only after a leading '#', so one is added when missing:
		// "ff0000" becomes "#ff0000".
		if(!colorHex.StartsWith("#"))
		{
			colorHex = "#" + colorHex;
		}

		if(ColorUtility.TryParseHtmlString(colorHex, out Color color))
		{
			UpdateColor(color, false);
		}
	}

	public void SetColor(string colorHex)
	{
		if (!colorHex.StartsWith("#"))
		{
			colorHex = "#" + colorHex;
		}

		if (ColorUtility.TryParseHtmlString(colorHex, out Color color)) {
			(value as DebugValue<Color>).SetValue(color);
		}

		// Redisplays the stored value even when parsing failed, so invalid text is replaced by the
		// current color.
		UpdateColor((value as DebugValue<Color>).GetValue());
	}

}

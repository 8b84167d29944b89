/*
 * Toggle row for a DebugValue<bool>: binding loads the current value into the Toggle, and SetBool
 * writes it back. Both recolor the background and the checkmark to match the on or off state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class DebugValuePrefabBool : DebugValuePrefab {

	[SerializeField] Toggle toggle = null;
	[SerializeField] Image image = null;
	[SerializeField] Image checkmark = null;
	[SerializeField] Color onColor = Color.white;
	[SerializeField] Color offColor = Color.white;
	[SerializeField] Color onCheckColor = Color.white;
	[SerializeField] Color offCheckColor = Color.white;

	public override void SetDebugValue(DebugValue value)
	{
		base.SetDebugValue(value);

		DebugValue<bool> boolValue = value as DebugValue<bool>;

		// Reads the bound value twice, once for the Toggle and once for the colors.
		toggle.isOn = boolValue.GetValue();
		UpdateUI(boolValue.GetValue());
	}

	private void UpdateUI(bool enabled)
	{
		if (enabled)
		{
			image.color = onColor;
			checkmark.color = onCheckColor;
		}
		else
		{
			image.color = offColor;
			checkmark.color = offCheckColor;
		}
	}

	public void SetBool(bool enabled)
	{
		DebugValue<bool> boolValue = value as DebugValue<bool>;
		boolValue.SetValue(enabled);

		UpdateUI(enabled);
	}

	public void Toggle()
	{
		toggle.isOn = !toggle.isOn;
	}
}

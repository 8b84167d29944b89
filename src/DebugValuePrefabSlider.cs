/*
 * Slider row for a DebugValueNumeric. Binding copies the range and the whole-number flag into the
 * Slider and shows the current value. Later user changes are rounded and then written back.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class DebugValuePrefabSlider : DebugValuePrefab {

	[SerializeField] Slider slider = null;
	[SerializeField] UnityEventString OnValueStringChange = null;

	bool init = false;

	public override void SetDebugValue(DebugValue value)
	{
		// While init is false, SetValue ignores calls, so Slider change events raised during setup
		// do not write back to the bound value.
		init = false;
		base.SetDebugValue(value);

		DebugValueNumeric debugVal = value as DebugValueNumeric;

		slider.minValue = debugVal.Min;
		slider.maxValue = debugVal.Max;
		slider.wholeNumbers = debugVal.Whole;

		float val = debugVal.GetValue();
		if (!debugVal.Whole)
		{
			val = Round(val, 1);
		}

		slider.value = val;

		if (OnValueStringChange != null)
		{
			OnValueStringChange.Invoke(val.ToString());
		}

		init = true;
	}

	private float Round(float number, int count)
	{
		// With count 1, power is 10, so 2.46 becomes Round(24.6) / 10 = 2.5.
		int power = Mathf.RoundToInt(Mathf.Pow(10, count));
		return Mathf.Round(number * power) / power;
	}

	public void SetValue(float number)
	{
		if(!init)
		{
			return;
		}

		DebugValueNumeric debugVal = value as DebugValueNumeric;

		if (!debugVal.Whole)
		{
			number = Round(number, 1);
		}
				
		debugVal.SetValue(number);

		if (OnValueStringChange != null)
		{
			OnValueStringChange.Invoke(number.ToString());
		}
	}
}

/*
 * Base row for a debug menu item that keeps the DebugValue it displays and passes its label and
 * description to serialized string events; subclasses extend SetDebugValue.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class DebugValuePrefab : MonoBehaviour {

	protected DebugValue value;
	[SerializeField] UnityEventString OnLabelChange = null;
	[SerializeField] UnityEventString OnDescChange = null;

	public virtual void SetDebugValue(DebugValue value)
	{
		this.value = value;

		if(OnLabelChange != null)
		{
			OnLabelChange.Invoke(value.Label);
		}

		if(OnDescChange != null)
		{
			OnDescChange.Invoke(value.Description);
		}
	}
}

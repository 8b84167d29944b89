/*
 * Row that runs the callback of the DebugValueAction it was bound to.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class DebugValuePrefabAction : DebugValuePrefab {

	public void TriggerAction()
	{
		(value as DebugValueAction).InvokeAction();
	}
}

/*
 * Keeps the last-awakened instance as a static target so Log can append timestamped lines to its
 * on-screen text and to the Unity console; calls made while no instance exists are dropped.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class DebugText : MonoBehaviour
{
	private static DebugText instance;

	UnityEngine.UI.Text debugText;

	void Awake()
	{
		instance = this;
		debugText = GetComponent<UnityEngine.UI.Text>();
		debugText.text = string.Empty;
	}

	public static void Log(string text)
	{
		if (instance == null)
		{
			return;
		}
		var str = "[" + DateTime.Now + "] " + text;
		instance.debugText.text += str + Environment.NewLine;
		Debug.Log(str);
	}

	public void ClearLog()
	{
		if (instance == null)
		{
			return;
		}
		instance.debugText.text = string.Empty;
	}
}

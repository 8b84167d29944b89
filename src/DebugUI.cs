/*
 * Wipes every saved PlayerPrefs value and then quits the application.
 */
using UnityEngine;

public class DebugUI : MonoBehaviour
{
	public void ResetPlayerPrefs()
	{
		PlayerPrefs.DeleteAll();
		Application.Quit();
	}
}

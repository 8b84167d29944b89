/*
 * Creates the six debug sub-managers in Awake and publishes them through static fields, so debug
 * menus can reach them without a scene reference. After each scene load it calls
 * UIManager.Initialize again. Static helpers clear saved preferences, swap the bottom border and
 * the obstacles object, enable the gyroscope, switch post-processing, and shift passive generation
 * time back by one day.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class DebugManager : MonoBehaviour {

	public static DebugBallsManager BallsManager;
	public static DebugBlocksManager BlocksManager;
	public static DebugAdsManager AdsManager;

	public static DebugCheatsManager CheatsManager;
	public static DebugGameplayManager GameplayManager;
	public static DebugUIManager UIManager;

	static bool bottomRepeat;
	static bool accelerometer;
	
	private void Awake()
	{
		SceneManager.sceneLoaded += ResetManagers;

		BallsManager = new DebugBallsManager();
		BlocksManager = new DebugBlocksManager();
		AdsManager = new DebugAdsManager();

		CheatsManager = new DebugCheatsManager();
		GameplayManager = new DebugGameplayManager();
		UIManager = new DebugUIManager();

		// Post-processing is switched on at startup; SetBloom does nothing when no
		// PostProcessingBehaviour is found.
		SetBloom(true);
	}

	private void ResetManagers(Scene scene, LoadSceneMode mode)
	{
		UIManager.Initialize();
	}

	public static void ResetData()
	{
		PlayerPrefs.DeleteAll();

		// Reloads the active scene only when its build index is above 0, so in scene 0 the
		// preferences are cleared without a reload.
		if(SceneManager.GetActiveScene().buildIndex > 0)
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}
	}

	public static bool GetBottomRepeat()
	{
		return bottomRepeat;
	}

	public static void SetBottomRepeat(bool value)
	{
		bottomRepeat = value;

		// The bottom border and the Obstacles object are always set to opposite states: with
		// repeat on, the border is hidden and Obstacles is shown.
		GameObject bottomBorder = Extensions.BetterFind("@Borders_New", "Bot");

		if(bottomBorder)
		{
			bottomBorder.SetActive(!bottomRepeat);
		}

		GameObject bottomWall = Extensions.BetterFind("GameObjects", "Obstacles");

		if(bottomWall)
		{
			bottomWall.SetActive(bottomRepeat);
		}
	}

	public static bool GetAccelerometer()
	{
		return accelerometer;
	}

	public static void SetAccelerometer(bool value)
	{
		accelerometer = value;

		// A false value leaves the gyroscope's enabled state as it was; only true, on a device
		// with a gyroscope, changes it.
		if(value && SystemInfo.supportsGyroscope)
		{
			Input.gyro.enabled = true;
		}
	}

	public static bool GetBloom()
	{
		PostProcessingBehaviour postProcessingBehaviour = FindObjectOfType<PostProcessingBehaviour>();
		if(postProcessingBehaviour)
		{
			return postProcessingBehaviour.enabled;
		}

		// Reports false when no PostProcessingBehaviour exists.
		return false;
	}

	public static void SetBloom(bool value)
	{
		PostProcessingBehaviour postProcessingBehaviour = FindObjectOfType<PostProcessingBehaviour>();
		if (postProcessingBehaviour)
		{
			postProcessingBehaviour.enabled = value;
		}
	}

	public static void Timewarp24()
	{
		GameManager.Instance.SaveGame();
		// Saves first, then sets the last recorded time 86400 seconds (24 hours) before now and
		// reloads scene 1, so the reload starts from a last time one day in the past.
		PassiveGeneration.SetLastTimeAsNowPlusSeconds(-86400f);
		SceneManager.LoadScene(1);
	}
}

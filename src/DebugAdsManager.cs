/*
 * Wraps the first AdManager found in the scene when constructed, forwarding its sandbox and debug
 * flags and its fetch calls, and routes RemoveAds to InAppManager. ShowIDFA requests the
 * advertising identifier asynchronously, then writes it with the tracking flag and any error to
 * DebugText and the Unity console.
 */
using UnityEngine;

public class DebugAdsManager
{

	AdManager adManager;

	public DebugAdsManager()
	{
		// Looked up once here, so an AdManager created after this constructor runs is not seen by
		// this instance.
		adManager = Object.FindObjectOfType<AdManager>();
	}

	public bool GetSandbox()
	{
		return adManager.sandbox;
	}

	public void SetSandbox(bool enabled)
	{
		adManager.SetSandbox(enabled);
	}

	public bool GetDebug()
	{
		return adManager.debug;
	}

	public void SetDebug(bool value)
	{
		adManager.debug = value;
	}

	public void RemoveAds()
	{
		InAppManager.ApplyNoAds();
	}

	public void ShowBanner()
	{
		adManager.FetchBanners();
	}

	public void ShowFS()
	{
		adManager.FetchInterstitials();
	}

	public void ShowRV()
	{
		adManager.FetchVideos();
	}

	public void ShowIDFA()
	{
		Application.RequestAdvertisingIdentifierAsync(delegate (string advertisingId, bool trackingEnabled, string error)
		{
			string message = "IDFA: " + advertisingId +
			System.Environment.NewLine + "trackingEnabled: " + trackingEnabled +
			System.Environment.NewLine + "error: " + error;
			DebugText.Log(message);
			Debug.Log(message);
		}
			);
	}
}

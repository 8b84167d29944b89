/*
 * Shows a cross-promotion panel that starts hidden, then requests an asset when it starts and
 * again on each internet reconnect. While loading, the panel is visible with empty text and a
 * disabled button. Success fills in the game name and enables the button, and failure hides the
 * panel.
 */
using Voodoo.Sauce.Internal.CrossPromo.Models;
using UnityEngine;
using UnityEngine.UI;

public class CrossPromoInline : MonoBehaviour
{
	[SerializeField]
	private Text _gameText;

	[SerializeField]
	private Button _playBtn;

	/// <summary>
	/// Latched on each request so that repeated connect events do not send more requests; only a
	/// disconnect clears it.
	/// </summary>
	private bool _tryToShow;

	private void Start()
	{
		Hide();
		Debug.Log("CrossPromo start");
		InternetManager.OnInternetConnect += ShowCrossPromo;
		InternetManager.OnInternetDisconnect += OnInternetDisconnect;
		ShowCrossPromo();
	}

	// Hide deactivates this object, so it keeps listening until it is destroyed.
	private void OnDestroy()
	{
		InternetManager.OnInternetConnect -= ShowCrossPromo;
		InternetManager.OnInternetDisconnect -= OnInternetDisconnect;
	}

	private void OnInternetDisconnect()
	{
		_tryToShow = false;
	}

	private void ShowCrossPromo()
	{
		if (!_tryToShow)
		{
			_tryToShow = true;
			Debug.Log("CrossPromo show");
			// Clearing first stops an old name or an enabled button from showing while the new
			// asset loads.
			Clear();
			Show();
			VoodooSauce.ShowCrossPromo(delegate(AssetModel asset)
			{
				Debug.Log("CrossPromo: Success");
				DisplayGame(asset);
			}, delegate
			{
				Debug.Log("CrossPromo: Failed to load");
				Hide();
			});
		}
	}

	private void DisplayGame(AssetModel asset)
	{
		_gameText.text = asset.game.name;
		_playBtn.interactable = true;
	}

	private void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Show()
	{
		gameObject.SetActive(true);
	}

	private void Clear()
	{
		_gameText.text = string.Empty;
		_playBtn.interactable = false;
	}
}

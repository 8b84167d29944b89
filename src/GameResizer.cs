/*
 * Lays out the top bar, game screen and bottom bar in a 1920-unit-tall reference layout. It passes
 * the same offset and gameHeight to Borders so the colliders match the UI. The defaults 192 and
 * 1080 leave 648 units for the bottom bar.
 */
using UnityEngine;

public class GameResizer : MonoBehaviour
{
	[SerializeField]
	private RectTransform topBar;

	[SerializeField]
	private RectTransform bottomBar;

	[SerializeField]
	private RectTransform gameScreen;

	[SerializeField]
	private Borders borders;

	[SerializeField]
	private int offset = 192;

	[SerializeField]
	private int gameHeight = 1080;

	private void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (topBar != null)
		{
			topBar.sizeDelta = new Vector2(0f, offset);
		}
		if (bottomBar != null)
		{
			bottomBar.sizeDelta = new Vector2(0f, 1920 - offset - gameHeight);
		}
		if (gameScreen != null)
		{
			gameScreen.anchoredPosition = new Vector2(0f, -offset);
			gameScreen.sizeDelta = new Vector2(0f, gameHeight);
		}
		if (borders != null)
		{
			borders.gameHeight = gameHeight;
			borders.offset = offset;
			borders.RefreshBorders();
		}
	}
}

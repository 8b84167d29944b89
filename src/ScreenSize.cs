/*
 * Gives the main orthographic camera's visible world size. For example, orthographicSize 5 and
 * aspect 0.5625 give a height of 10 and a width of 5.625.
 */
using UnityEngine;

public class ScreenSize
{
	public static float GetScreenWorldWidth()
	{
		return GetScreenWorldHeight() * Camera.main.aspect;
	}

	public static float GetScreenWorldHeight()
	{
		return Camera.main.orthographicSize * 2f;
	}
}

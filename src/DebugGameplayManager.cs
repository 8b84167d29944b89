/*
 * Switches two alternative play modes by activating the Paddle or FlipperPaddleManager objects,
 * and regenerates the level on whatever LevelSystem is in the scene.
 */
using UnityEngine;

public class DebugGameplayManager {

	bool pongMode;
	bool flipperMode;

	public DebugGameplayManager()
	{ }

	public void RegenerateLevel()
	{
		LevelSystem levelSystem = Object.FindObjectOfType<LevelSystem>();
		if(levelSystem)
		{
			levelSystem.RegenerateLevel();
		}
	}

	public bool GetPongMode()
	{
		return pongMode;
	}

	public void SetPongMode(bool value)
	{
		pongMode = value;

		if(Paddle.Instance)
		{
			Paddle.Instance.gameObject.SetActive(pongMode);
		}

		// BlockSpawnMinY is 0 while either mode is on and -10 only when both are off, so turning
		// one mode off keeps it at 0 if the other is still on.
		BlockSpawner.BlockSpawnMinY = pongMode || flipperMode ? 0f : -10f;
	}

	public bool GetFlipperMode()
	{
		return flipperMode;
	}

	public void SetFlipperMode(bool value)
	{
		flipperMode = value;

		if(FlipperPaddleManager.Instance)
		{
			FlipperPaddleManager.Instance.gameObject.SetActive(flipperMode);
		}

		BlockSpawner.BlockSpawnMinY = pongMode || flipperMode ? 0f : -10f;
	}
}

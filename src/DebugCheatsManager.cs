/*
 * Cheat actions that change score, level and boosters through game singletons, skipping the change
 * when the singleton is missing.
 */
using UnityEngine;

public class DebugCheatsManager {

	public DebugCheatsManager()
	{ }

	public void AddMoney()
	{
		if(ScoreManager.Instance != null)
		{
			// Passes 100 times the current total to IncrementScore, so the amount grows with the
			// total: a total of 50 passes 5000.
			ScoreManager.Instance.IncrementScore(ScoreManager.Instance.GetTotalScore() * 100d);
		}
	}

	public void AddLevel()
	{
		if(LevelSystem.Instance)
		{
			LevelSystem.Instance.AddLevel(1);
		}
	}

	public void AddLevel50()
	{
		if (LevelSystem.Instance)
		{
			LevelSystem.Instance.AddLevel(50);
		}
	}

	public void IncreaseBooster(int index)
	{
		if(BoosterManager.Instance)
		{
			Booster booster = BoosterManager.Instance.GetBooster(index);

			booster.IncreaseBooster();
		}
	}
}

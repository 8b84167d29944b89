using UnityEngine;
using UnityEngine.SceneManagement;

namespace Misc
{
	public class Preload : MonoBehaviour
	{
		public static int currentSceneBuildIndex = 1;

		private void Start()
		{
			// -1 is SleepTimeout.NeverSleep.
			Screen.sleepTimeout = -1;
			// Draws or reads the A/B group, which picks the scene below, and tracks the launch.
			MixpanelManager.Instantiate();
			// This scene must be build index 0; the game scene is index 1 unless an A/B group picks another.
			SceneManager.LoadScene(currentSceneBuildIndex);
		}
	}
}

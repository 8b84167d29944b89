using UnityEngine;
using UnityEngine.SceneManagement;

namespace Misc
{
	public class Preload : MonoBehaviour
	{
		private void Start()
		{
			// -1 is SleepTimeout.NeverSleep.
			Screen.sleepTimeout = -1;
			// This scene must be build index 0, with the game at index 1.
			SceneManager.LoadScene(1);
		}
	}
}

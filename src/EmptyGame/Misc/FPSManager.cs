/*
 * Caps the application's target frame rate at 60 when its object wakes.
 */
using UnityEngine;

namespace EmptyGame.Misc
{
	public class FPSManager : MonoBehaviour
	{
		private void Awake()
		{
			Application.targetFrameRate = 60;
		}
	}
}

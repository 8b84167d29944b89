/*
 * Static helpers that check the VoodooSauce player cohort for a substring, returning false when
 * there is no cohort, and read the stored launch count.
 */
using UnityEngine;

namespace IdleBalls
{
	public class Utils : MonoBehaviour
	{
		public static bool DoesPlayerCohortContains(string str)
		{
			if (VoodooSauce.GetPlayerCohort() != null)
				return VoodooSauce.GetPlayerCohort().Contains(str);
			return false;
		}

		public static int GetAppLaunchedCount()
		{
			// PlayerPrefs.GetInt returns 0 when the key has not been saved.
			return PlayerPrefs.GetInt("VoodooSauce_AppLaunchCount");
		}
	}
}

/*
 * Keeps its object alive across scene loads, starting from its Awake.
 */
using UnityEngine;

namespace EmptyGame.Misc
{
	public class DontDestroyOnLoad : MonoBehaviour
	{
		private void Awake()
		{
			Object.DontDestroyOnLoad(gameObject);
		}
	}
}

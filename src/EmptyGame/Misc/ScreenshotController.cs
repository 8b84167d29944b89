/*
 * A component with no members, so adding it to an object does nothing.
 */
using UnityEngine;

namespace EmptyGame.Misc
{
	public class ScreenshotController : MonoBehaviour
	{
	}
}

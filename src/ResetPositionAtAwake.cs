/*
 * Awake returns the RectTransform to its anchored origin, then deactivates the object unless
 * isActiveByDefault is set.
 */
using UnityEngine;

public class ResetPositionAtAwake : MonoBehaviour
{
	[SerializeField]
	private bool isActiveByDefault;

	public void Awake()
	{
		ResetPosition();
		if (!isActiveByDefault)
		{
			gameObject.SetActive(false);
		}
	}

	public void ResetPosition()
	{
		((RectTransform)transform).anchoredPosition = Vector2.zero;
	}
}

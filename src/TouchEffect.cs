/*
 * On start, uses DOTween to grow the object from 30% to full scale and fade its child sprite out
 * over Duration, destroying the object when that time ends.
 */
using DG.Tweening;
using UnityEngine;

public class TouchEffect : MonoBehaviour
{
	public float Duration;

	private SpriteRenderer _spriteRenderer;

	private void Start()
	{
		_spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		Destroy(gameObject, Duration);
		transform.localScale = 0.3f * Vector3.one;
		transform.DOScale(1f, Duration);
		_spriteRenderer.DOFade(0f, Duration);
	}
}

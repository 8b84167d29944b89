/*
 * Turns touches into repeated block hits: each new finger, when no overlay blocks tapping, starts
 * a per-finger coroutine that hits every nearby block each TapAutoTouchDelay seconds until the
 * finger lifts. Hits apply the tap upgrade's current value, spawn particles and trigger light or
 * heavy haptics. The static fever flag and events track a temporary tap multiplier, and Stop and
 * Restart pause input and reset the tap level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapManager : MonoBehaviour
{
	public static TapManager Instance = null;

	public static Action OnTapFeverStart;

	public static Action OnTapFeverEnd;

	public static bool TapFeverOn;

	public const iOSHapticFeedback.iOSFeedbackType onHitFeedback = iOSHapticFeedback.iOSFeedbackType.ImpactLight;

	public const iOSHapticFeedback.iOSFeedbackType onDestroyFeedback = iOSHapticFeedback.iOSFeedbackType.ImpactHeavy;

	[SerializeField] private BoxCollider2D TapZone;

	public Tap Tap;

	private Dictionary<int, Coroutine> autoTouchCoroutines = new Dictionary<int, Coroutine>();

	private bool tapEnabled = true;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (!tapEnabled)
		{
			return;
		}
		// A finger lifted while taps are ignored still ends its repeat, so only new touches wait on
		// CanTap.
		for (int i = 0; i < Input.touchCount; i++)
		{
			var touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began && CanTap())
			{
				OnTouchStart(touch);
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				OnTouchEnd(touch);
			}
		}
	}

	private bool CanTap()
	{
		return !PassiveGeneration.Instance.IsDisplayed() && NavBar.IsClosed() && !WarningScreen.IsOpened();
	}

	public void SaveData()
	{
		PlayerData.SaveTapLevel(Tap.Upgrade.GetCurrentLevel());
	}

	public void TouchWorld(Vector2 screenPos)
	{
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);
		// z is zeroed so the world point lies on the 2D plane of the tap zone and blocks.
		worldPos.z = 0;
		if (TapZone.bounds.Contains(worldPos))
		{
			Vector2 touchPos = new Vector2(worldPos.x, worldPos.y);
			Block[] blocks = FindObjectsOfType<Block>();
			foreach (var block in blocks)
			{
				// Hit radius is blockRadius / 1.9, about 0.53 for a radius of 1; every block
				// inside it is hit, so one tap can hit several blocks.
				if (Vector2.Distance(touchPos, block.transform.position) < BlockSpawner.blockRadius / 1.9f)
				{
					var tapParticles = Instantiate(GameManager.GameSettings.TapHitParticlesPrefab, block.transform.position, Quaternion.identity);
					tapParticles.transform.localScale = Vector3.one * BlockSpawner.blockRadius;
					if (TapFeverOn)
					{
						var particleSystem = tapParticles.GetComponent<ParticleSystem>();
						var colorModule = particleSystem.colorOverLifetime;
						colorModule.color = GameManager.GameSettings.TapParticlesFeverGradient;
					}
					TapBlock(block);
				}
			}
		}
	}

	public void AddTapMultiplier(int mult)
	{
		Tap.Upgrade.AddMultiplier(mult);
		// TapFeverOn makes TouchWorld color hit particles with the fever gradient.
		TapFeverOn = true;
		if (OnTapFeverStart != null)
		{
			OnTapFeverStart();
		}
	}

	public void RemoveTapMultiplier(int mult)
	{
		Tap.Upgrade.RemoveMultiplier(mult);
		TapFeverOn = false;
		if (OnTapFeverEnd != null)
		{
			OnTapFeverEnd();
		}
	}

	public void LoadDataAndCreateUI(UpgradeUI UpgradeUIPrefab, Transform UpgradeParent)
	{
		Tap.Upgrade.SetLevel(PlayerData.GetTapLevel());
		var upgradeUI = Instantiate(UpgradeUIPrefab);
		upgradeUI.transform.SetParent(UpgradeParent, false);

		Tap.Upgrade.SetUpgradeUI(Tap.gameObject, upgradeUI, Color.white);
	}

	public void TapBlock(Block block)
	{
		Tap.OnBlockHit(block.OnBlockTouch(Tap.Upgrade.GetCurrentValue()));
		// A block that is gone or no longer active after the hit gets the heavy feedback, any
		// other the light one.
		if (block == null || !block.isActiveAndEnabled)
		{
			Vibrations.Trigger(onDestroyFeedback);
		}
		else
		{
			Vibrations.Trigger(onHitFeedback);
		}
	}

	public void UpdateUI()
	{
		Tap.Upgrade.RefreshUpgradeText();
	}

	private void OnTouchStart(Touch touch)
	{
		StartAutoTouch(touch);
	}

	private void OnTouchEnd(Touch touch)
	{
		StopAutoTouch(touch);
	}

	private void StartAutoTouch(Touch touch)
	{
		// Stopping first means a reused finger id never leaves a second coroutine running.
		StopAutoTouch(touch);
		if (autoTouchCoroutines.ContainsKey(touch.fingerId))
		{
			autoTouchCoroutines[touch.fingerId] = StartCoroutine(AutoTouch(touch));
		}
		else
		{
			autoTouchCoroutines.Add(touch.fingerId, StartCoroutine(AutoTouch(touch)));
		}
	}

	private void StopAutoTouch(Touch touch)
	{
		if (autoTouchCoroutines.ContainsKey(touch.fingerId) && autoTouchCoroutines[touch.fingerId] != null)
		{
			StopCoroutine(autoTouchCoroutines[touch.fingerId]);
		}
	}

	private IEnumerator AutoTouch(Touch touch)
	{
		while (true)
		{
			// touch is a copy taken when the finger went down, so touch.position stays at that
			// start point; fingerId -1 reads the live mouse position instead.
			if (touch.fingerId == -1)
			{
				TouchWorld(Input.mousePosition);
			}
			else
			{
				TouchWorld(touch.position);
			}
			yield return new WaitForSeconds(GameManager.GameSettings.TapAutoTouchDelay);
		}
	}

	public void CreateCirclePop(Vector3 position, float duration)
	{
		var circlePopGameObject = Instantiate(GameManager.GameSettings.CirclePopPrefab, position, Quaternion.identity);
		var main = circlePopGameObject.GetComponent<ParticleSystem>().main;
		main.duration = duration;
		main.startLifetime = duration;
		circlePopGameObject.GetComponent<TempObject>().Duration = duration;
		circlePopGameObject.GetComponent<ParticleSystem>().Play();
	}

	public void Stop()
	{
		tapEnabled = false;
		// Also stops every auto-touch coroutine, since Update no longer sees touches end while
		// input is disabled.
		StopAllCoroutines();
	}

	public void Restart()
	{
		Tap.Upgrade.SetLevel(0);
		Tap.Upgrade.UpdateUI();
		tapEnabled = true;
	}
}

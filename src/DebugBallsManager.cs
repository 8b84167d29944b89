/*
 * Holds debug settings for balls and raises a matching callback each time a setter runs. This
 * class applies nothing to balls itself, so subscribers to the callbacks must apply each change.
 * AddBall spawns a copy of the ball prefab loaded from Resources at the world origin.
 */
using UnityEngine;

public class DebugBallsManager {

	public System.Action<Sprite> OnSpriteChange;
	public System.Action<Color> OnColorChange;
	public System.Action<bool> OnGravityChange;
	public System.Action<bool> OnTrailChange;
	public System.Action<float, bool> OnScaleChange;

	Sprite currentSprite;
	Color currentColor;
	Ball ballPrefab;

	bool gravity;
	bool useTrail;
	/// <summary>
	/// Stays 0 until SetScale is first called.
	/// </summary>
	float scale;
	bool globalScale;

	public DebugBallsManager()
	{
		ballPrefab = Resources.Load<Ball>("Game/Ball");
	}

	public float GetScale()
	{
		return scale;
	}

	public void SetScale(float value)
	{
		scale = value;

		if(OnScaleChange != null)
		{
			// Both scale setters send the pair (scale, globalScale), so a listener always receives
			// the current value of the other setting as well.
			OnScaleChange(value, globalScale);
		}
	}

	public bool GetGlobalScale()
	{
		return globalScale;
	}

	public void SetGlobalScale(bool value)
	{
		globalScale = value;

		if (OnScaleChange != null)
		{
			OnScaleChange(scale, value);
		}
	}

	public bool GetUseTrail()
	{
		return useTrail;
	}

	public void SetUseTrail(bool value)
	{
		useTrail = value;

		if(OnTrailChange != null)
		{
			OnTrailChange(value);
		}
	}

	public bool GetGravity()
	{
		return gravity;
	}

	public void SetGravity(bool value)
	{
		gravity = value;

		if(OnGravityChange != null)
		{
			OnGravityChange(value);
		}
	}

	public Sprite GetCurrentSprite()
	{
		return currentSprite;
	}

	public void SetSprite(Sprite sprite)
	{
		currentSprite = sprite;

		if(OnSpriteChange != null)
		{
			OnSpriteChange(currentSprite);
		}
	}

	public Color GetCurrentColor()
	{
		return currentColor;
	}

	public void SetColor(Color color)
	{
		currentColor = color;

		if(OnColorChange != null)
		{
			OnColorChange(currentColor);
		}
	}

	public void AddBall()
	{
		Ball newBall = Object.Instantiate<Ball>(ballPrefab);
		newBall.transform.position = Vector3.zero;
		newBall.LoadFakeSave();
	}
}

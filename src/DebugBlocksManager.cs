/*
 * Exposes debug settings for blocks, most of which are static fields on Block and BlockScroller,
 * so the values are shared by all blocks rather than held here. Each setter writes its field and
 * then raises OnDebugChange, or a specific callback for sprite and scale, so listeners can
 * refresh. A three-stop gradient is kept locally and rebuilt into Block.overrideColorGradient
 * whenever a stop changes.
 */
using UnityEngine;

public class DebugBlocksManager {

	public System.Action<Sprite> OnSpriteChange;
	public System.Action<Color> OnColorChange;
	public System.Action<bool> OnTextChange;
	public System.Action<bool> OnUseColorChange;
	public System.Action<float> OnScaleChange;
	/// <summary>
	/// Raised with no argument after any change to a Block static setting or gradient stop, so
	/// listeners must re-read the values they need.
	/// </summary>
	public System.Action OnDebugChange;

	Sprite currentSprite;
	float scale;

	Color[] gradientColors;

	public DebugBlocksManager()
	{
		// These setters run before any listener can be attached, so their callbacks are skipped
		// here. They still reset Block.showText to true and Block.useColor to false every time a
		// manager is constructed.
		SetSprite(null);
		SetShowText(true);
		SetUseColor(false);
		
		// All three stops start white, so the first gradient built is flat white.
		gradientColors = new Color[3];
		for(int i = 0; i < gradientColors.Length; i++)
		{
			gradientColors[i] = Color.white;
		}

		UpdateGradient();
	}

	public Sprite GetCurrentSprite()
	{
		return currentSprite;
	}

	public void SetSprite(Sprite sprite)
	{
		currentSprite = sprite;

		if (OnSpriteChange != null)
		{
			OnSpriteChange(currentSprite);
		}
	}

	public Color GetCurrentColor()
	{
		return Block.overrideColor;
	}

	public void SetColor(Color color)
	{
		Block.overrideColor = color;

		if(OnDebugChange != null)
		{
			OnDebugChange();
		}
	}

	public bool GetShowText()
	{
		return Block.showText;
	}

	public void SetShowText(bool enabled)
	{
		Block.showText = enabled;

		if (OnDebugChange != null)
		{
			OnDebugChange();
		}
	}

	public bool GetUseColor()
	{
		return Block.useColor;
	}

	public void SetUseColor(bool enabled)
	{
		Block.useColor = enabled;

		if(OnDebugChange != null)
		{
			OnDebugChange();
		}
	}

	public float GetVerticalScrollingSpeed()
	{
		return BlockScroller.VerticalScrollingSpeed;
	}

	public void SetVerticalScrollingSpeed(float value)
	{
		BlockScroller.VerticalScrollingSpeed = value;
	}

	public float GetScale()
	{
		return scale;
	}

	/// <summary>
	/// Any value of 0 or below falls back to a block radius of 0.8, while the stored scale keeps
	/// the given value; SetScale(-1) sets radius 0.8, yet GetScale returns -1 and OnScaleChange
	/// receives -1.
	/// </summary>
	public void SetScale(float value)
	{
		scale = value;

		if(scale > 0)
		{
			Debug.Log("set: " + scale);
			BlockSpawner.SetBlockRadius(scale);
		}
		else
		{
			BlockSpawner.SetBlockRadius(0.8f);
		}

		if(OnScaleChange != null)
		{
			OnScaleChange(scale);
		}
	}

	private void UpdateGradient()
	{
		// A new Gradient is assigned on each call rather than the old one being edited. Stops sit
		// at 0, 0.5 and 1, and each alpha key takes the alpha of the color at the same stop.
		Block.overrideColorGradient = new Gradient()
		{
			alphaKeys = new GradientAlphaKey[]
			{
				new GradientAlphaKey(gradientColors[0].a, 0.0f),
				new GradientAlphaKey(gradientColors[1].a, 0.5f),
				new GradientAlphaKey(gradientColors[2].a, 1.0f)
			},
			colorKeys = new GradientColorKey[]
			{
				new GradientColorKey(gradientColors[0], 0.0f),
				new GradientColorKey(gradientColors[1], 0.5f),
				new GradientColorKey(gradientColors[2], 1.0f)
			}
		};
	}

	public void SetUseGradient(bool value)
	{
		Block.useGradient = value;

		if(OnDebugChange != null)
		{
			OnDebugChange();
		}
	}

	public bool GetUseGradient()
	{
		return Block.useGradient;
	}

	public Color GetGradientLow()
	{
		return gradientColors[0];
	}

	public void SetGradientLow(Color color)
	{
		gradientColors[0] = color;
		UpdateGradient();

		if (OnDebugChange != null)
		{
			OnDebugChange();
		}
	}

	public Color GetGradientMid()
	{
		return gradientColors[1];
	}

	public void SetGradientMid(Color color)
	{
		gradientColors[1] = color;
		UpdateGradient();

		if (OnDebugChange != null)
		{
			OnDebugChange();
		}
	}

	public Color GetGradientHigh()
	{
		return gradientColors[2];
	}

	public void SetGradientHigh(Color color)
	{
		gradientColors[2] = color;
		UpdateGradient();

		if (OnDebugChange != null)
		{
			OnDebugChange();
		}
	}
}

/*
 * Runs one ball: its speed and splash damage come from its Upgrade, and while enabled it mirrors
 * the debug menu's sprite, colour, gravity, trail and scale settings. A level of -1 marks a parked
 * ball, which LoadSave leaves kinematic with its BallTracker off. When the upgrade's buy event
 * fires while the level still reads -1, ResetBallPosition pops the ball in at the GameManager
 * position and hands it back to physics once the grow tween ends. BallTracker reads GetSpeed to
 * hold the velocity, and GetData and LoadSave carry direction, position and level across sessions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Ball : MonoBehaviour
{
    public Upgrade Upgrade;
    
    /// <summary>
    /// Trails and particle systems that ClearTrailsAndParticles empties before a teleport; the
    /// root's own TrailRenderer is added in Awake.
    /// </summary>
    [SerializeField] List<TrailRenderer> trailRenderers;
    [SerializeField] List<ParticleSystem> particles;
    
    Rigidbody2D _rigidbody;
    SpriteRenderer _spriteRenderer;
    /// <summary>
    /// The root trail alone is switched on and off by the speed multiplier and the debug menu; the
    /// other trails are only cleared.
    /// </summary>
    TrailRenderer trailRenderer;
    float defaultScale;
    Sprite defaultSprite;
    /// <summary>
    /// Multiplies the upgrade's base speed in GetSpeed; above 1 it also turns the trail on.
    /// </summary>
    float speedMultiplier = 1;
    BallTracker ballTracker;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        trailRenderer = GetComponent<TrailRenderer>();
        // The root trail joins the serialized list so ClearTrailsAndParticles clears it with the
        // rest.
        if (trailRenderer)
        {
            if (trailRenderers == null)
            {
                trailRenderers = new List<TrailRenderer>();
            }
            trailRenderers.Add(trailRenderer);
        }
        ballTracker = GetComponent<BallTracker>();
        defaultScale = transform.localScale.x;
        defaultSprite = _spriteRenderer.sprite;
        // A buy on this ball's upgrade may pop the ball into play, as handled in
        // ResetBallPosition.
        Upgrade.OnUpgradeBuy += ResetBallPosition;
    }

    void OnEnable()
    {
        // The debug menu's ball settings reach the balls in play; destroyed balls drop off. A ball
        // enabled later takes the chosen sprite and gravity. Without Preload there is no menu.
        if (DebugManager.BallsManager == null)
        {
            return;
        }
        DebugManager.BallsManager.OnSpriteChange += SetSprite;
        DebugManager.BallsManager.OnColorChange += SetColor;
        DebugManager.BallsManager.OnGravityChange += SetGravity;
        DebugManager.BallsManager.OnTrailChange += SetTrail;
        DebugManager.BallsManager.OnScaleChange += SetScale;
        SetSprite(DebugManager.BallsManager.GetCurrentSprite());
        SetGravity(DebugManager.BallsManager.GetGravity());
    }

    /// <summary>
    /// Mirrors OnEnable so a disabled or destroyed ball stops receiving the menu's events.
    /// </summary>
    void OnDisable()
    {
        if (DebugManager.BallsManager == null)
        {
            return;
        }
        DebugManager.BallsManager.OnSpriteChange -= SetSprite;
        DebugManager.BallsManager.OnColorChange -= SetColor;
        DebugManager.BallsManager.OnGravityChange -= SetGravity;
        DebugManager.BallsManager.OnTrailChange -= SetTrail;
        DebugManager.BallsManager.OnScaleChange -= SetScale;
    }

    void SetSprite(Sprite sprite)
    {
        // No sprite (the menu's default entry) gives back the ball's own.
        _spriteRenderer.sprite = sprite ? sprite : defaultSprite;
    }

    void SetColor(Color color)
    {
        _spriteRenderer.color = color;
    }

    void SetGravity(bool gravity)
    {
        _rigidbody.gravityScale = gravity ? 1f : 0f;
    }

    void SetTrail(bool trail)
    {
        if (trail)
        {
            EnableTrail();
        }
        else
        {
            DisableTrail();
        }
    }

    void SetScale(float scale, bool globalScale)
    {
        // A global scale is the same for every ball; otherwise it multiplies the ball's own. A
        // non-positive value (the slider starts at 0) gives back the ball's own, as for blocks.
        if (scale <= 0f)
        {
            ResetScale();
            return;
        }
        // For example, scale 2 with globalScale gives 2; without it, and with an original scale of
        // 0.5, it gives 1.
        transform.localScale = Vector3.one * scale * (globalScale ? 1f : defaultScale);
    }

    void ClearTrailsAndParticles()
    {
        foreach (var trail in trailRenderers)
        {
            trail.Clear();
        }

        foreach (var particle in particles)
        {
            particle.Clear();
        }
    }

    public void ResetScale()
    {
        transform.localScale = Vector3.one * defaultScale;
    }

    public float GetSpeed()
    {
        // For example, base Speed 5 with multiplier 2 gives 10; BallTracker scales this again by
        // its own multiplier.
        return Upgrade.data.Speed * speedMultiplier;
    }

    public void SetSpeedMultiplier(float multiplier)
    {
        speedMultiplier = multiplier;

        // The trail shows only while the ball is boosted, so a multiplier of exactly 1 hides it.
        if (multiplier > 1)
        {
            EnableTrail();
        }
        else
        {
            DisableTrail();
        }
        // Rescales the current direction to the new speed at once instead of waiting for
        // BallTracker's next FixedUpdate.
        ballTracker.ResetVelocity();
    }

    void EnableTrail()
    {
        if (trailRenderer)
        {
            trailRenderer.enabled = true;
        }
    }

    void DisableTrail()
    {
        if (trailRenderer)
        {
            trailRenderer.enabled = false;
        }
    }

    public Color GetSpriteColor()
    {
        return _spriteRenderer.color;
    }

    void ResetBallPosition()
    {
        // Only a parked ball is reset; a ball already in play ignores later buys.
        if (Upgrade.GetCurrentLevel() == -1)
        {
            // Clearing first keeps trails from streaking from the old spot to the new one.
            ClearTrailsAndParticles();
            transform.position = GameManager.Instance.transform.position;
            var scale = transform.localScale;
            TapManager.Instance.CreateCirclePop(transform.position, 0.2f);
            transform.localScale = Vector3.zero;
            // The scale is captured before zeroing so the tween grows back to it, and physics
            // resumes only when the 0.2 s tween completes, so the ball stays put while it appears.
            transform.DOScale(scale, 0.2f).SetEase(Ease.InQuad).OnComplete(EnablePhysics);
        }
    }

    void EnablePhysics()
    {
        ballTracker.enabled = true;
        _rigidbody.isKinematic = false;
    }

    public bool IsRunning()
    {
        return Upgrade.GetCurrentLevel() > -1;
    }

    void LateUpdate()
    {
        // Turns the sprite to face its motion; the blend factor is Time.deltaTime * 20, about 0.33
        // per frame at 60 fps, so the turn settles over a few frames.
        transform.right = Vector2.Lerp(transform.right, _rigidbody.velocity.normalized, Time.deltaTime * 20f);
    }

    public void LoadSave(BallSaveData data)
    {
        // A saved ball counts as running only with a level above -1; anything else parks it.
        if (data != null && data.UpgradeLevel > -1)
        {
            transform.position = data.Position;
            // A saved position outside the game bounds falls back to the origin.
            if (!Borders.Instance.GameBounds.Contains(transform.position))
            {
                Debug.Log("toto");
                transform.position = Vector3.zero;
            }
            // The saved direction is stored normalized by GetData, so multiplying by GetSpeed
            // restores the full speed.
            _rigidbody.velocity = data.Direction * GetSpeed();
            Upgrade.SetLevel(data.UpgradeLevel);
        }
        else
        {
            // Parking: the tracker is off, which zeroes the velocity in its OnDisable, and the
            // kinematic body ignores forces.
            ballTracker.enabled = false;
            _rigidbody.isKinematic = true;
            Upgrade.SetLevel(-1);
        }
    }

    public void LoadFakeSave()
    {
        // Starts a fresh ball at its current spot, moving in a random unit direction at level 0.
        LoadSave(new BallSaveData { Position = transform.position, Direction = Random.insideUnitCircle.normalized, UpgradeLevel = 0 });
    }

    public BallSaveData GetData()
    {
        var level = Upgrade.GetCurrentLevel();
        if (level > -1)
        {
            // Only the direction is stored; the speed is rebuilt from the upgrade on load.
            BallSaveData data = new BallSaveData
                                {
                                    Direction = _rigidbody.velocity.normalized,
                                    Position = transform.position,
                                    UpgradeLevel = level
                                };
            return data;
        }

        // Parked balls save nothing, and LoadSave treats null as parked.
        return null;
    }

    public void OnBlockHit(Block block, double damage)
    {
        // Only prestige balls splash damage onto the other blocks.
        if (Upgrade.data.IsPrestige)
        {
            if (this.Upgrade.data.ImpactParticles != null)
            {
                //pop vfx
                var popVfx = Instantiate(this.Upgrade.data.ImpactParticles);
                popVfx.transform.position = transform.position;
            }

            Vector2 center = transform.position;
            BlockSpawner.Instance.DamageAllBlocks(b =>
                                                  {
                                                      // The struck block already took its damage in
                                                      // Block.OnCollisionEnter2D, so it gets 0 here and
                                                      // DamageAllBlocksCoroutine skips it.
                                                      if (block == b)
                                                      {
                                                          return 0;
                                                      }
                                                      
                                                      float dist = Vector2.Distance(center, b.transform.position);

                                                      // Damage fades with the square of distance out to 5
                                                      // units: at 2.5 units it is (1 - 0.5)^2 = 0.25 of
                                                      // the upgrade value, and at 5 or more it is 0.
                                                      double proximityValue = Mathf.Pow(1 - Mathf.Clamp01(dist / 5.0f), 2);
                                                      return Upgrade.GetCurrentValue() * proximityValue;
                                                  });
        }
    }
}

[Serializable]
public class BallSaveData
{
    /// <summary>
    /// Position and Direction are read and written by Ball.GetData and Ball.LoadSave.
    /// </summary>
    public Vector3 Position;
    public Vector3 Direction;
    public int UpgradeLevel;

    public override string ToString()
    {
        return Position + " - " + Direction + " - " + UpgradeLevel;
    }
}

/*
 * A breakable block whose double life drops under ball collisions, taps through OnBlockTouch and
 * splash damage from BlockSpawner. Damage clamps the hit to the remaining life, reports the amount
 * dealt through OnBlockHit, punches the sprite, flashes the text and destroys the block once life
 * falls below 1, raising OnBlockDestroyed first. Static fields set by the debug menu control the
 * text and colour of every block, and tap fever pulses the scale around the value from SetScale. A
 * tutorial block shows "Tap here" in green until its life first drops below its maximum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Block : MonoBehaviour
{
    public static bool FlipperMode = false;

    /// <summary>
    /// These statics are shared by all blocks and take effect at each block's next UpdateUI.
    /// </summary>
    public static bool showText = true;
    public static bool useColor;
    public static Color overrideColor = Color.white;
    public static bool useGradient;
    public static Gradient overrideColorGradient;
    
    public TextMesh Text;
    public ParticleSystem DeathParticles;
    public Gradient ColorGradient;
    public bool Tutorial;

    private Color _color {
        set => _spriteRenderer.color = value;
    }

    public event Action<Block, bool> OnBlockDestroyed;

    public event Action<double> OnBlockHit;

    double _life;
    double _maxLife;
    SpriteRenderer _spriteRenderer;
    float defaultScale;
    Sprite defaultSprite;
    /// <summary>
    /// The current scale tween on the sprite child, kept so Damage can finish it before punching.
    /// </summary>
    private Tween _tween;
    private int _spawnPointIndex;
    Coroutine _textCoroutine;

    private void Awake()
    {
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        defaultScale = transform.localScale.x;
        defaultSprite = _spriteRenderer.sprite;
    }

    private void Start()
    {
        // The sprite grows in from nothing over 0.5 s, while the root scale stays free for the
        // fever pulse.
        _spriteRenderer.transform.localScale = Vector3.zero;
        _tween = _spriteRenderer.transform.DOScale(1f, 0.5f).SetEase(Ease.OutExpo);
        // A block spawned during fever joins the pulse; BlockSpawner calls SetScale right after
        // instantiating, so the base scale is already set.
        if (TapManager.TapFeverOn)
        {
            StartFever();
        }
    }

    void OnEnable()
    {
        // Subscriptions follow the enabled state so disabled or destroyed blocks drop off the
        // static fever events and the debug menu's events. A new block takes the chosen sprite.
        TapManager.OnTapFeverStart += StartFever;
        TapManager.OnTapFeverEnd += StopFever;
        // Without Preload (the scene opened on its own) there is no debug menu yet.
        if (DebugManager.BlocksManager == null)
        {
            return;
        }
        DebugManager.BlocksManager.OnDebugChange += UpdateUI;
        DebugManager.BlocksManager.OnSpriteChange += SetSprite;
        SetSprite(DebugManager.BlocksManager.GetCurrentSprite());
    }

    void OnDisable()
    {
        TapManager.OnTapFeverStart -= StartFever;
        TapManager.OnTapFeverEnd -= StopFever;
        if (DebugManager.BlocksManager == null)
        {
            return;
        }
        DebugManager.BlocksManager.OnDebugChange -= UpdateUI;
        DebugManager.BlocksManager.OnSpriteChange -= SetSprite;
    }

    void SetSprite(Sprite sprite)
    {
        // No sprite (the menu's default entry) gives back the block's own.
        _spriteRenderer.sprite = sprite ? sprite : defaultSprite;
    }

    private void Update()
    {
        // A block pushed above 5 or below -2.5 is removed as not touched.
        if (transform.position.y > 5f || transform.position.y < -2.5f)
        {
            DestroyBlock(false);
        }
    }

    void StartFever()
    {
        // Kills any running pulse first so repeated starts don't stack, and cuts StopFever's ease
        // back short at the base scale so it neither fights the pulse nor shifts its base.
        StopFever();
        transform.DOKill();
        transform.localScale = scale * Vector3.one;
        feverSequence = DOTween.Sequence();
        // SetRelative adds scale * 0.2 to the base, so a base of 1 swells to 1.2 and then returns
        // to 1, each leg taking 0.4 to 0.6 s, looping without end.
        feverSequence.Append(transform.DOScale(scale * 0.2f, Random.Range(0.4f, 0.6f)).SetEase(Ease.Linear).SetRelative());
        feverSequence.Append(transform.DOScale(scale, Random.Range(0.4f, 0.6f)).SetEase(Ease.Linear));
        feverSequence.SetLoops(-1);
    }

    public void SetScale(float scale)
    {
        // A non-positive scale falls back to the size from Awake, and the stored value becomes the
        // base for the fever pulse.
        if (scale > 0f)
        {
            this.scale = scale;
            this.transform.localScale = scale * Vector3.one; 
        }
        else
        {
            this.scale = defaultScale;
            this.transform.localScale = defaultScale * Vector3.one; 
        }
    }

    void StopFever()
    {
        // The sequence is null until the first fever start.
        feverSequence?.Kill();
        // DOKill stops every tween on the transform before easing back over one second to the
        // scale SetScale gave.
        this.transform.DOKill();
        this.transform.DOScale(scale, 1f).SetEase(Ease.Linear);
    }

    Color GetCurrentColor()
    {
        // The debug menu's custom colour, then its custom gradient, replace the block's gradient.
        if (useColor)
        {
            return overrideColor;
        }
        // The gradient is sampled at life over max life: 30 of 120 reads at 0.25, and full life at
        // 1.
        return (useGradient ? overrideColorGradient : ColorGradient).Evaluate((float)(_life / _maxLife));
    }

    public void EnableTutorial()
    {
        // Only blocks flagged Tutorial in the inspector can show the prompt.
        if (!Tutorial)
        {
            return;
        }
        tutorialEnabled = true;
        UpdateUI();
    }

    void DisableTutorial()
    {
        if (!Tutorial)
        {
            return;
        }
        tutorialEnabled = false;
        UpdateUI();
    }
    
    public double OnBlockTouch(double damage)
    {
        // Marks the hit as touched, which DestroyBlock passes on so listeners can tell a tap kill
        // from a ball kill.
        return Damage(damage, true);
    }

    public double GetLife()
    {
        return _life;
    }

    public double GetMaxLife()
    {
        return _maxLife;
    }

    public void SetLife(double value)
    {
        this._life = value;
        
        // The first damage ends the tutorial prompt.
        if (_life < _maxLife)
        {
            DisableTutorial();
        }
        
        UpdateUI();
    }

    public void SetMaximumLife(double value)
    {
        this._maxLife = value;
        UpdateUI();
    }

    void UpdateUI()
    {
        if (tutorialEnabled)
        {
            Text.text = "Tap" + Environment.NewLine + "here";
            Text.fontSize = 54;
            // The empty sequence serves only as a marker that the prompt is showing, so leaving it
            // runs the shrink below once.
            if (tutorialSequence == null)
            {
                tutorialSequence = DOTween.Sequence();
            }

            _color = new Color(0, 0.66f, 0);
        }
        else
        {
            if (tutorialSequence != null)
            {
                // On leaving the tutorial the text eases to 0.04 scale over one second.
                Text.transform.DOScale(0.04f, 1f).SetEase(Ease.Linear);
                tutorialSequence.Kill();
                tutorialSequence = null;
            }

            if (Text.fontSize != 60)
            {
                Text.fontSize = 60;
            }

            Text.text = showText ? _life.ToShortString() : string.Empty;
            _color = GetCurrentColor();    
        }
    }

    bool tutorialEnabled;
    private Sequence tutorialSequence;
    private Sequence feverSequence;
    private float scale;

    public double Damage(double amount, bool touched)
    {
        // A block under 1 life has already burst; a later hit before it is gone deals nothing.
        if (_life < 1)
        {
            return 0;
        }

        // For example, with 3 life a hit of 5 deals 3, leaving 0 and destroying the block, and 3
        // is what OnBlockHit and the caller receive.
        if (_life < amount)
        {
            amount = _life;
        }

        SetLife(_life - amount);
        OnBlockHit?.Invoke(amount);
        
        // Finishing the previous tween and resetting the sprite to unit scale means the punch
        // always starts from rest, so rapid hits don't shrink it step by step.
        if (_tween != null)
        {
            _tween.Complete();
            if (!Mathf.Approximately(_spriteRenderer.transform.localScale.x, 1f))
            {
                _spriteRenderer.transform.localScale = Vector3.one;
            }
        }

        _tween = _spriteRenderer.transform.DOPunchScale(-Vector3.one * 0.05f, 0.4f, 8);

        // A new hit restarts the flash, so the text stays white during bursts of hits.
        if (_textCoroutine != null)
        {
            StopCoroutine(_textCoroutine);
        }
        _textCoroutine = StartCoroutine(TextFlash(0.08f, false));
        
        if (_life < 1)
        {
            DestroyBlock(touched);
        }

        return amount;
    }

    IEnumerator TextFlash(float duration, bool fade)
    {
        float timer = 0;
        Text.color = Color.white;
        while (timer < duration)
        {
            // With fade on, brightness runs from 1 to 0 over the duration; Damage passes false, so
            // the text simply holds white for 0.08 s and then turns black.
            float percent = timer / duration;
            if (fade)
            {
                float brightness = 1 - percent;
                Text.color = new Color(brightness, brightness, brightness);
            }
            timer += Time.deltaTime;
            yield return null;
        }

        Text.color = Color.black;
        _textCoroutine = null;
    }
    
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.GetComponent<Ball>())
        {
            var ball = other.gameObject.GetComponent<Ball>();
            // The ball gets the damage actually dealt, which is 0 when the block had already
            // burst.
            ball.OnBlockHit(this, Damage(ball.Upgrade.GetCurrentValue(), false));


            if (FlipperMode)
            {
                var ballTracker = ball.GetComponent<BallTracker>();
                // In FlipperMode the ball is sent straight away from the block centre at its full
                // speed.
                var direction = (ball.transform.position - transform.position);
                ballTracker.SetVelocity(direction);
            }
        }
    }

    void DestroyBlock(bool touched)
    {
        // Listeners run first, so BlockSpawner drops the block from its list before the object
        // goes.
        OnBlockDestroyed?.Invoke(this, touched);
        
        this.DeathParticles.Play();
        // The particles are unparented so they outlive the block, and TempObject removes them
        // after its own duration.
        this.DeathParticles.transform.SetParent(null, true);
        this.DeathParticles.GetComponent<TempObject>().StartCountdown();
        
        Destroy(this.gameObject);
    }
}

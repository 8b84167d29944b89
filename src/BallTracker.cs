/*
 * Holds a ball at its set speed and frees it when it loops. FixedUpdate corrects speed drift and
 * relaunches a ball that has stopped, while each collision counts repeated hits near the last
 * contact and runs of non-block bounces, sending the ball off at random or toward a random block.
 * ForceInactive suspends all of this except a cap on speed.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BallTracker: MonoBehaviour
{
    /// <summary>
    /// How many near-repeat contacts in a row trigger Unstuck.
    /// </summary>
    [SerializeField] int HitsBeforeReset = 2;

    private bool forceInactive;

    private Rigidbody2D _rigidbody;

    Ball ball;

    private Vector2 _lastHitPoint;
    private int _hitCount;
    private int _stuckCount;
    private int _collisionsOnWalls;
    float speedMultiplier = 1f;

    private void Awake()
    {
        ball = GetComponent<Ball>();
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        
    }

    void FixedUpdate()
    {
        if (forceInactive)
        {
            // While forced inactive, only speeds above the target are clamped; slower motion is
            // left alone.
            if (_rigidbody.velocity.magnitude > ball.GetSpeed())
            {
                ResetVelocity();
            }
            return;
        }

        // A stopped ball is moved to a fixed point and relaunched in a random direction; otherwise
        // a drift over 0.1 is rescaled, so with a target of 5, a magnitude of 5.08 stays and 5.2
        // is reset.
        if (_rigidbody.velocity.magnitude <= 0)
        {
            transform.position = new Vector3(0, 1.4f, 0);
            Unstuck();
        }
        else if (Math.Abs(_rigidbody.velocity.magnitude - ball.GetSpeed()) > 0.1f)
        {
            ResetVelocity();
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (forceInactive)
        {
            return;
        }
        if (!enabled)
        {
            return;
        }

        // An exact comparison, so any mismatch at impact is rescaled before the bounce is counted.
        if (_rigidbody.velocity.magnitude != ball.GetSpeed())
        {
            ResetVelocity();
        }

        bool collisionIsABlock = other.gameObject.GetComponent<Block>() != null;
        // Any block contact resets the run; the ninth non-block contact in a row and each one
        // after it aim the ball at a random block.
        _collisionsOnWalls = collisionIsABlock ? 0 : _collisionsOnWalls + 1;
        if (_collisionsOnWalls > 8)
        {
            GoToRandomBlock();
        }
        
        if (other.contacts.Length > 0)
        {
            Vector2 point = other.contacts[0].point;
            
            if (HasLastHit())
            {
                // Either axis within 0.2 counts as a repeat: last (1, 3) then (4, 3.1) matches on
                // y. After the threshold, every further repeat unsticks again until a distant hit
                // calls ResetDetection.
                if (Mathf.Abs(point.y - _lastHitPoint.y) < 0.2f || Mathf.Abs(point.x - _lastHitPoint.x) < 0.2f)
                {
                    //ball probably stuck
                    _hitCount++;
                    
                    if (_hitCount >= HitsBeforeReset)
                    {
                        Unstuck();
                    }    
                }
                else
                {
                    ResetDetection();    
                }
            }

            // Stored after the check so the next contact is compared with this one.
            _lastHitPoint = point;
        }
        
        
    }

    private void GoToRandomBlock()
    {
        var direction = GetDirectionToRandomBlock();
        if (direction != Vector2.zero)
        {
            SetVelocity(direction);
        }
    }

    private Vector2 GetDirectionToRandomBlock()
    {
        Block block = BlockSpawner.Instance.GetRandomBlock();
        if (block)
        {
            // Not normalized here; SetVelocity normalizes it, and the z part is dropped in the
            // conversion to Vector2.
            return (block.transform.position - transform.position);
        }
        return Vector2.zero;
    }

    /// <summary>
    /// Turning the tracker off also halts the ball, which Ball relies on when it parks.
    /// </summary>
    void OnDisable()
    {
        _rigidbody.velocity = Vector2.zero;
    }

    public void ForceInactive()
    {
        forceInactive = true;
    }
    
    public void UnforceInactive()
    {
        forceInactive = false;
    }
    
    /// <summary>
    /// The multiplier set by SetVelocity persists for every later reset and unstick.
    /// </summary>
    float GetMaxSpeed() => ball.GetSpeed() * speedMultiplier;
    void Unstuck() => _rigidbody.velocity = GetMaxSpeed() * Random.insideUnitCircle.normalized;

    public void ResetVelocity() => _rigidbody.velocity = _rigidbody.velocity.normalized * GetMaxSpeed();

    public void SetVelocity(Vector2 direction, float multiplier = 1f)
    {
        speedMultiplier = multiplier;
        _rigidbody.velocity = direction.normalized * GetMaxSpeed();
    }

    /// <summary>
    /// The zero vector stands for no previous hit, so a contact exactly at the origin reads as
    /// none.
    /// </summary>
    bool HasLastHit() => _lastHitPoint != Vector2.zero;
    void ResetDetection()
    {
        _hitCount = 0;
        _lastHitPoint = Vector2.zero;
    }
}

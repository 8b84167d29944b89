/*
 * Plays the prestige reset sequence. It locks navigation and stops tapping and level progress,
 * then shrinks blocks and running balls while pulling them to the screen centre over two to three
 * seconds. Blocks are destroyed at the end of their move, and balls are returned to a rest
 * position. Four seconds after the start, once every tween has ended, OnComplete restarts the
 * game, unlocks navigation and runs the caller's callback once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using System.Linq;

public class PrestigeManager : MonoBehaviour
{
    public static PrestigeManager Instance;

    [SerializeField] private Vector3 defaultBallPosition;

    private readonly Vector3 centerScreen = new Vector3(0, 1.395833f);
    private ParticleSystem ps;

    private Action completeCallback;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        ps = GetComponentInChildren<ParticleSystem>();
    }

    public void DestroyEverything(Action complete)
    {
        if (NavBar.Instance)
        {
            NavBar.Instance.CloseCurrentMenu();
            NavBar.Instance.Disable();
        }
        else
        {
            TabsManager.Disable();
        }

        // Only one callback is held, so a second call before completion replaces the first.
        completeCallback = complete;

        TapManager.Instance.Stop();
        LevelSystem.Instance.Stop();

        // Destroy blocks & balls
        List<GameObject> targets = FindObjectsOfType<Block>().Select(b => b.gameObject).ToList();
        targets.AddRange(FindObjectsOfType<Ball>().Select(b => b.gameObject));

        // Play prestige effect
        ps.Play();

        foreach (GameObject target in targets)
        {
            Ball ball = target.GetComponent<Ball>();
            if (ball)
            {
                // Idle balls and prestige balls are left alone; only running regular balls are
                // animated.
                if (ball.IsRunning() && !ball.Upgrade.data.IsPrestige)
                {
                    // Making running balls kinematic takes them out of the physics, so the move
                    // tweens carry them cleanly to the centre.
                    target.GetComponent<Rigidbody2D>().isKinematic = true;
                }
                else
                {
                    continue;
                }
            }

            // Removing the collider keeps balls from hitting a block while it shrinks.
            Block block = target.GetComponent<Block>();
            if (block)
            {
                // Destroy colliders
                Destroy(block.GetComponent<CircleCollider2D>());
            }

            // Scale to zero
            float duration = UnityEngine.Random.Range(2f, 3f);
            // Scale and move share one random duration, so each object reaches the centre just as
            // it vanishes. Balls get their scale back at the end.
            target.transform.DOScale(0f, duration).SetEase(Ease.InExpo).OnComplete(delegate
            {
                if (ball)
                    ball.ResetScale();
            });

            // Move to center screen
            target.transform.DOMove(centerScreen, duration).SetEase(Ease.InBack).OnComplete(delegate
            {
                if (ball)
                {
                    // Balls are reused: each is moved back to the default position with its trail
                    // cleared, so no streak crosses the screen.
                    target.transform.position = defaultBallPosition;

                    if (target.GetComponentInChildren<TrailRenderer>())
                        target.GetComponentInChildren<TrailRenderer>().Clear();
                }
                else
                {
                    Destroy(target);
                }
            });
        }

        // The four-second delay outlasts the longest tween of three seconds. The string must match
        // OnComplete.
        Invoke("OnComplete", 4f);
    }

    // Update is called once per frame
    void Update()
    {
        // Spins the effect at 120 degrees per second while it plays.
        if (!ps.isPlaying)
            return;

        Vector3 euler = ps.transform.localRotation.eulerAngles;
        euler.z += 120f * Time.deltaTime;
        ps.transform.localRotation = Quaternion.Euler(euler);
    }

    private void OnComplete()
    {
        ps.Stop();
        GameManager.Restart();

        if (NavBar.Instance != null)
        {
            NavBar.Instance.Enable();
        }
        else
        {
            TabsManager.Enable();
        }

        if (completeCallback != null)
        {
            completeCallback();
            completeCallback = null;
        }
    }
}

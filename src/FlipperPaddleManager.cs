/*
 * Sends each new touch to the left or right paddle, depending on which side of world x zero it
 * lands. One coroutine per touch keeps that paddle flipped until the same finger lifts. The object
 * deactivates itself in Awake, so input is read only after other code enables it through Instance.
 */
using System.Collections;
using UnityEngine;

public class FlipperPaddleManager : MonoBehaviour {
    public static FlipperPaddleManager Instance;

    [SerializeField]
    FlipperPaddle leftFlipper;

    [SerializeField]
    FlipperPaddle rightFlipper;

    void Awake() {
        Instance = this;
        gameObject.SetActive(false);
    }

    void Update() {
        foreach (var touch in Input.touches) {
            if (touch.phase == TouchPhase.Began) {
                Touch(touch);
            }
        }
    }

    void Touch(Touch touch) {
        var worldPos = (Vector2)Camera.main.ScreenToWorldPoint(touch.position);
        if (worldPos.x < 0) {
            StartFlip(touch, leftFlipper);
        } else {
            StartFlip(touch, rightFlipper);
        }
    }

    void StartFlip(Touch touch, FlipperPaddle paddle) {
        StartCoroutine(Flip(touch, paddle));
    }

    IEnumerator Flip(Touch touch, FlipperPaddle paddle) {
        paddle.Flip();
        // A finger id of -1 waits on mouse button 0 being held instead of tracking a touch.
        if (touch.fingerId != -1) {
            while (IsTouchActive(touch.fingerId)) {
                yield return null;
            }
        } else {
            while (Input.GetMouseButton(0)) {
                yield return null;
            }
        }
        paddle.Retract();
    }

    /// <summary>
    /// A finger no longer listed counts as released, as do the Ended and Canceled phases.
    /// </summary>
    bool IsTouchActive(int fingerId) {
        foreach (var current in Input.touches) {
            if (current.fingerId == fingerId) {
                return current.phase != TouchPhase.Ended && current.phase != TouchPhase.Canceled;
            }
        }
        return false;
    }
}

/*
 * Rotates a paddle to a set angle with DOTween tweens and back to the angle it had at Awake. Balls
 * that touch it are pushed away from the contact point, twice as hard while the flip tween is
 * running.
 */
using DG.Tweening;
using UnityEngine;

public class FlipperPaddle : MonoBehaviour {
    [SerializeField]
    float flipDuration;

    [SerializeField]
    float retractDuration;

    [SerializeField]
    float maxRotation;

    float defaultRotation;

    bool isFlipping;

    Tween flipTween;
    Tween retractTween;

    void Awake() {
        defaultRotation = RotationZ;
    }

    float RotationZ {
        get { return transform.localRotation.eulerAngles.z; }
        set {
            var euler = transform.localRotation.eulerAngles;
            euler.z = value;
            transform.localRotation = Quaternion.Euler(euler);
        }
    }

    void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.GetComponent<Ball>()) {
            var ball = other.gameObject.GetComponent<Ball>();
            var tracker = ball.GetComponent<BallTracker>();
            // The direction runs from the contact point to the ball's centre, and its length is
            // that distance rather than a set speed.
            var vel = ball.transform.position.ToVector2() - other.contacts[0].point;
            tracker.SetVelocity(vel, isFlipping ? 2f : 1f);
        }
    }

    public void Flip() {
        if (retractTween != null) retractTween.Kill();
        if (flipTween != null) flipTween.Kill();

        // Must come after the kills above, because killing an earlier flip tween fires its OnKill,
        // which clears the flag.
        isFlipping = true;
        flipTween = transform.DORotate(new Vector3(0f,0f,maxRotation), flipDuration).OnKill(StopFlip).OnComplete(StopFlip);
    }

    void StopFlip() {
        isFlipping = false;
    }

    public void Retract() {
        if (retractTween != null) retractTween.Kill();
        if (flipTween != null) flipTween.Kill();
        // Killing the flip tween clears isFlipping through its OnKill, so a retracting paddle hits
        // balls at the normal strength.
        retractTween = transform.DORotate(new Vector3(0f,0f,defaultRotation), retractDuration);
    }
}

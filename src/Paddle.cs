/*
 * Moves a paddle horizontally toward the pressed pointer and deactivates itself in Awake. An x
 * offset of touchRange or more from the centre maps to the full gameRange, and smaller offsets
 * scale linearly: with gameRange 2 and touchRange 4, x = -1 gives a target of -0.5.
 */
using UnityEngine;

public class Paddle : MonoBehaviour {
    public static Paddle Instance;

    [SerializeField]
    private float gameRange;
    [SerializeField]
    private float touchRange;

    void Awake() {
        Instance = this;
        gameObject.SetActive(false);
    }

    void Update() {
        if (Input.GetMouseButton(0)) {
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            float sign = Mathf.Sign(worldPoint.x);
            float touchFraction = Mathf.Clamp01(Mathf.Abs(worldPoint.x) / touchRange);
            float pos = gameRange * sign * touchFraction;
            var target = new Vector3(pos, transform.position.y);
            // Each frame covers deltaTime × 10 of the remaining gap, about a sixth at 60 fps.
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime  * 10);
        }
    }
}

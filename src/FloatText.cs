/*
 * Fades a text label out linearly while moving it upward, and destroys it after duration seconds.
 * With duration 2, alpha is 0.75 after half a second.
 */
using TMPro;
using UnityEngine;

public class FloatText : MonoBehaviour {
    [SerializeField]
    TextMeshPro text;
    [SerializeField]
    float duration;
    [SerializeField]
    float speed;

    float timer;

    void Start() {
        Destroy(this.gameObject, duration);
    }

    void Update() {
        if (timer < duration) {
            timer += Time.deltaTime;
            var perc = timer / duration;
            text.alpha = 1f - perc;
            transform.position += Vector3.up * speed * Time.deltaTime;
        }
    }

    public void SetText(string value) {
        text.text = value;
    }
}

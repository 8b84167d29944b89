/*
 * Destroys any object with a Ball component that collides with the pit.
 */
using UnityEngine;

public class BallPit : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.GetComponent<Ball>())
        {
            Destroy(other.gameObject);
        }
    }
}

/*
 * Destroys its object Duration seconds after StartCountdown, and from Start when DestroyOnStart is
 * set.
 */
using UnityEngine;

public class TempObject : MonoBehaviour
{
    public float Duration;
    public bool DestroyOnStart;

    public void Start()
    {
        if (DestroyOnStart)
        {
            StartCountdown();    
        }
    }

    public void StartCountdown()
    {
        Destroy(this.gameObject, Duration);
    }
}

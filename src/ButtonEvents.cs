/*
 * Repeats an action while a UI element is held: pointer down starts a coroutine that calls
 * Callback again and again, with shortening waits, until the left mouse button is up or the
 * pointer leaves the element's rectangle. A sound plays on each call that returns true, at a
 * volume that follows the mute setting.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class ButtonEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private RectTransform rect;

    public event Func<bool> Callback;

    [SerializeField]
    private AudioClip callbackSound;
    private AudioSource _audioSource;

    Coroutine pressCoroutine;

    void Start()
    {

        _audioSource = gameObject.AddComponent<AudioSource>();
        // Unsubscribed in OnDestroy.
        MuteButton.OnSoundChange += ToggleSound;

        if (MuteButton.IsMuted())
        {
            _audioSource.volume = 0;
        }
    }

    void OnDestroy()
    {
        MuteButton.OnSoundChange -= ToggleSound;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartPress();
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    void StartPress()
    {
        // Stops any earlier loop so only one press loop runs at a time.
        StopPress();
        pressCoroutine = StartCoroutine(Pressing());
    }

    void StopPress()
    {
        if (pressCoroutine != null)
        {
            StopCoroutine(pressCoroutine);
        }
    }

    /// <summary>
    /// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right; width comes from the
    /// bottom edge and height from the right edge.
    /// </summary>
    Rect GetRect()
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        float x = corners[0].x;
        float y = corners[0].y;
        float width = corners[3].x - corners[0].x;
        float height = corners[2].y - corners[3].y;
        return new Rect(x, y, width, height);
    }

    bool IsInBounds(Vector2 point)
    {
        return GetRect().Contains(point);
    }

    void ToggleSound(bool muted)
    {
        if (_audioSource == null)
        {
            return;
        }

        if (muted)
        {
            _audioSource.volume = 0;
        }
        else
        {
            _audioSource.volume = 1;
        }
    }

    IEnumerator Pressing()
    {
        // Waits between calls are 0.5 s, 0.25 s, 0.1 s, then 0 for every later round, so calls
        // land at about 0, 0.5, 0.75 and 0.85 s before the zero wait is reused.
        float[] durations = new float[] {
            0.5f,
            0.25f,
            0.1f,
            0
        };
        int index = 0;

        // Release needs no OnPointerUp handling: this check ends the loop once the button is up or
        // the pointer moves outside the rectangle.
        while (Input.GetMouseButton(0) && IsInBounds(Input.mousePosition))
        {
            if (Callback.Invoke() && _audioSource != null)
            {
                _audioSource.PlayOneShot(callbackSound);
            }
            yield return new WaitForSecondsRealtime(durations[index]);
            index++;
            if (index >= durations.Length)
            {
                index = durations.Length - 1;
            }
        }
    }

}

/*
 * Raises OnTap on pointer down, passing Input.mousePosition rather than the event data's position.
 * A CanvasGroup is required on the same object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class TapZone : MonoBehaviour, IPointerDownHandler
{
    public event Action<Vector2> OnTap;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (OnTap != null)
        {
            OnTap(Input.mousePosition);
        }
    }

}

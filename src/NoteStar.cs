/*
 * A star button whose image switches between an on and an off color. It starts off in Start, and
 * callers add click actions through SetBtnCallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoteStar : MonoBehaviour {

    [SerializeField] Button button;
    [SerializeField] Color starOn;
    [SerializeField] Color starOff;
    [SerializeField] Image image;

    void Start()
    {
        SetStar(false);
    }

    public void SetBtnCallback(UnityEngine.Events.UnityAction action)
    {
        button.onClick.AddListener(action);
    }

    public void SetStar(bool enabled)
    {
        image.color = enabled ? starOn : starOff;
    }

}

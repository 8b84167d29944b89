/*
 * Shows or hides a booster bar by setting its canvas group's alpha to 1 or 0, starting hidden, and
 * displays a preformatted time-left string.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Obsolete]
public class BoosterBar : MonoBehaviour
{
    [SerializeField] private CanvasGroup group;

    [SerializeField] private UnityEngine.UI.Text text;

    Tween tween;

    void Awake()
    {
	    SetVisible(false);
    }

    public void SetVisible(bool visible)
    {
	    group.alpha = visible ? 1 : 0;
    }

    public void SetTimeLeft(string time)
    {
	    text.text = time;
    }
}

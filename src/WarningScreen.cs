/*
 * Modal confirmation screen reached through a static instance that Awake sets. Show stores a
 * callback and activates the object. Continue closes the screen and then runs the callback, while
 * cancel closes it and discards the callback. Show does nothing until an instance has woken.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WarningScreen : MonoBehaviour
{
    [SerializeField] private Button continueButton;
    [SerializeField] private Button cancelButton;

    private static WarningScreen instance;
    private Action currentCallback;
    private bool opened;

    private void Awake()
    {
        instance = this;

        cancelButton.onClick.AddListener(CloseScreen);
        continueButton.onClick.AddListener(Confirm);
        // The screen starts hidden, so its object must be active in the scene for Awake to
        // register the instance.
        CloseScreen();
    }

    public static void Show(Action callback)
    {
        if(instance == null)
        {
            return;
        }

        instance.ShowScreen(callback);
    }

    public static bool IsOpened()
    {
        return instance != null && instance.opened;
    }

    private void ShowScreen(Action callback)
    {
        gameObject.SetActive(true);
        currentCallback = callback;
        opened = true;
    }

    private void Confirm()
    {
        Action callback = currentCallback;
        // The screen closes first, dropping the stored callback, so a Show from within the
        // callback opens the screen again.
        CloseScreen();
        callback.Invoke();
    }

    private void CloseScreen()
    {
        gameObject.SetActive(false);
        currentCallback = null;
        opened = false;
    }
}

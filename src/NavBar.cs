/*
 * Drives a bottom navigation bar where menu 0 is the base view and every other menu is a panel
 * sliding up from off screen. OpenMenu closes the open panel, slides the new one in and leaves
 * only its button non-interactable. Other code can lock or unlock all buttons during transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NavBar : MonoBehaviour
{
    public static NavBar Instance;

    [SerializeField] private RectTransform[] menus;
    [SerializeField] private Button[] navBarButtons;

    private int currentMenu = 0;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        for (int i = 0; i < menus.Length; i++)
        {
            // Copies the loop index so each listener captures its own value.
            int index = i;
            navBarButtons[index].onClick.AddListener(delegate
            {
                OpenMenu(index);
            });

            if (index > 0)
            {
                menus[index].anchoredPosition = new Vector3(0f, -1920f, 0f);
                navBarButtons[index].interactable = true;
            }
        }

        // Setting -1 makes the first OpenMenu skip closing, since no menu is open yet.
        currentMenu = -1;
        OpenMenu(0);
    }

    public void CloseCurrentMenu()
    {
        OpenMenu(0);
    }

    public void Disable()
    {
        foreach (var button in navBarButtons)
            button.interactable = false;
    }

    public void Enable()
    {
        for (int i = 0; i < navBarButtons.Length; i++)
        {
            if (i != currentMenu)
                navBarButtons[i].interactable = true;
        }
    }

    private void OpenMenu(int index)
    {
        if (currentMenu > -1)
            CloseMenu(currentMenu);

        currentMenu = index;

        if (currentMenu > 0)
        {
            // Opening any panel other than the base view requests an interstitial ad.
            VoodooSauce.ShowInterstitial(null);
            menus[currentMenu].gameObject.SetActive(true);
            menus[currentMenu].anchoredPosition = new Vector3(0f, -1920f, 0f);
            // Killing the running tween first stops a half-finished close animation from fighting
            // the new slide.
            menus[currentMenu].DOKill();
            menus[currentMenu].DOAnchorPosY(49f, 0.5f);
        }

        navBarButtons[currentMenu].interactable = false;
    }

    private void CloseMenu(int index)
    {
        if (index > 0)
        {
            menus[index].DOKill();
            // The panel is deactivated only after it has slid out; the base view at index 0 never
            // moves.
            menus[index].DOAnchorPosY(-1920f, 0.5f).OnComplete(delegate
            {
                menus[index].gameObject.SetActive(false);
            });
        }

        navBarButtons[index].interactable = true;
    }

    public static bool IsClosed()
    {
        return Instance == null || Instance.currentMenu == 0;
    }
}

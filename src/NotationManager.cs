/*
 * Shows a star-rating prompt once a stored start time is at least secondsBeforeDisplay seconds
 * old. Awake records or reloads that time in PlayerPrefs, then either schedules the menu five
 * seconds later if the time has already passed, or polls once per second in a coroutine. Only an
 * enabled component sets Instance, and DisplayMenu does nothing without it. High ratings open the
 * store page and low ones show a notice.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class NotationManager : MonoBehaviour
{
	public static NotationManager Instance;

    [SerializeField]
    private bool isEnabled;
    [SerializeField]
    private NoteStar[] noteStars;
    [SerializeField]
    private GameObject[] noteObjects;
    [SerializeField]
    private GameObject[] badNoteObjects;

    [SerializeField]
    private string appStoreLink = "http://itunes.apple.com/app/id{ID}?mt=8";
    [SerializeField]
    private string playStoreLink = "https://play.google.com/store/apps/details?id=com.example.idleballs";
    [SerializeField]
    private int secondsBeforeDisplay = 86400;

    private const string k_NotationTimer = "NotationTimer";
    private const string k_alreadyRated = "HasAlreadyRated";
    private System.DateTime notationTimer;

    private CanvasGroup canvasGroup;
    private int selectedNote;


	void Awake()
	{

		// A disabled component never becomes Instance, so the timer still runs but the menu never
		// appears.
		if (isEnabled)
			Instance = this;

		canvasGroup = GetComponent<CanvasGroup>();
		HideMenu();

		StartTimer();
	}


    void Start()
    {
        for (int i = 0; i < noteStars.Length; i++)
        {
            int index = i;
            noteStars[i].SetBtnCallback(delegate { SelectStar(index); });
            noteStars[i].SetStar(false);
        }
    }

    void StartTimer()
    {
        if (!PlayerPrefs.HasKey(k_alreadyRated))
        {
            if (!PlayerPrefs.HasKey(k_NotationTimer))
            {
                notationTimer = System.DateTime.Now;
                // Written with the invariant culture so the Parse below reads the same text
                // whatever the device locale.
                PlayerPrefs.SetString(k_NotationTimer, notationTimer.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                notationTimer = System.DateTime.Parse(PlayerPrefs.GetString(k_NotationTimer), System.Globalization.CultureInfo.InvariantCulture);
            }

            if (HasTimerExpired())
            {
                Invoke("DisplayMenuDelay", 5f);
                return;
            }
            StartCoroutine(Timer());
        }
    }

    IEnumerator Timer()
    {
        while (!HasTimerExpired())
        {
            yield return new WaitForSeconds(1f);
        }
        DisplayMenu();
    }

    double GetSecondsElapsed()
    {
        return (System.DateTime.Now - notationTimer).TotalSeconds;
    }

    bool HasTimerExpired()
    {
        return GetSecondsElapsed() >= secondsBeforeDisplay;
    }


    void DisplayMenuDelay()
    {
        DisplayMenu();      
    }

    /// <summary>
    /// The rated flag is set as soon as the menu is shown, so StartTimer skips the prompt on every
    /// later launch whatever the player picks.
    /// </summary>
    public static void DisplayMenu()
    {
        if(Instance != null)
        {
            Instance.ShowMenu();
            PlayerPrefs.SetInt(k_alreadyRated, 1);
        }
    }

    void SetupMenu()
    {
        foreach (GameObject noteObject in noteObjects)
            noteObject.SetActive(true);
        foreach (GameObject noteObject in badNoteObjects)
            noteObject.SetActive(false);
    }

    public void ShowMenu()
    {
        SetupMenu();
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void HideMenu()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void SelectStar(int index)
    {
        for (int i = 0; i < noteStars.Length; i++)
        {
            noteStars[i].SetStar(false);
        }

        // Lights stars 0 through index, so tapping the third star (index 2) gives selectedNote 3.
        for (int i = 0; i <= index; i++)
        {
            noteStars[i].SetStar(true);
        }

        selectedNote = index + 1;
        
        if (selectedNote >= 1)
        {
            // A star tapped before the pending click runs replaces it, so only the last note counts.
            CancelInvoke("ButtonClick");
            Invoke("ButtonClick", 1f);
        }
    }

    void ShowBadNoteNotice()
    {
        foreach (GameObject noteObject in noteObjects)
            noteObject.SetActive(false);
        foreach (GameObject noteObject in badNoteObjects)
            noteObject.SetActive(true);

        // Hides the menu after the notice has shown for two seconds.
        Invoke("HideMenu", 2f);
    }

    public void ShowGoodNoteNotice()
    {
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? appStoreLink : playStoreLink);
        HideMenu();
    }

    /// <summary>
    /// A note of 4 or 5 opens the platform's store page; 1 to 3 show the low-rating objects.
    /// </summary>
    public void ButtonClick()
    {
        if (selectedNote >= 4)
            ShowGoodNoteNotice();
        else
            ShowBadNoteNotice();
    }
}

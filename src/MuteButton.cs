/*
 * Keeps a global mute flag, stores it in PlayerPrefs and applies it by setting the volume of each
 * AudioSource found. Awake loads the flag, and Start routes it through MuteSound or UnmuteSound.
 * Those two methods swap the button's click listener so the next click calls the opposite action.
 * They also update the icons and label and raise OnSoundChange with the new state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour {

    [SerializeField] Button btn;
    [SerializeField] Image icon;

    [SerializeField] Image btnIcon;
    [SerializeField] Text btnText;

    [SerializeField] Sprite mutedSprite;
    [SerializeField] Sprite unmutedSprite;
    [SerializeField] Sprite muteBtnSprite;
    [SerializeField] Sprite unmuteBtnSprite;

    [SerializeField] LocalizedString turnOffString;
    [SerializeField] LocalizedString turnOnString;

    const string k_muteSound = "SoundMuted";

    /// <summary>
    /// Static, so IsMuted answers for the whole game; Awake overwrites it from PlayerPrefs.
    /// </summary>
    private static bool muted;
    public static bool IsMuted()
    {
        return muted;
    }

    public static event Action<bool> OnSoundChange;

    void Awake()
    {
        muted = LoadMuteState();
    }

    void Start () {
        if (muted)
            MuteSound();
        else
            UnmuteSound();
    }

    void MuteSound()
    {
        muted = true;
        SaveMuteState();
        if (OnSoundChange != null)
            OnSoundChange(muted);
        SetAudioVolume(0);
        icon.sprite = mutedSprite;
        //Sound Button
        btnIcon.sprite = unmuteBtnSprite;
        btnText.text = turnOnString.GetTranslatedItem();
        // Removing before adding leaves one toggle listener in place. Removing a listener that was
        // never added does nothing, which covers the first call from Start.
        btn.onClick.RemoveListener(MuteSound);
        btn.onClick.AddListener(UnmuteSound);
    }

    void UnmuteSound()
    {
        muted = false;
        SaveMuteState();
        if (OnSoundChange != null)
            OnSoundChange(muted);
        SetAudioVolume(1);
        icon.sprite = unmutedSprite;
        //Sound Button
        btnIcon.sprite = muteBtnSprite;
        btnText.text = turnOffString.GetTranslatedItem();
        btn.onClick.RemoveListener(UnmuteSound);
        btn.onClick.AddListener(MuteSound);
    }

    void SetAudioVolume(float volume)
    {
        // Only AudioSource components active when this runs are found, so sources created later
        // keep their own volume.
        AudioSource[] sources = FindObjectsOfType<AudioSource>();
        foreach (AudioSource source in sources)
        {
            source.volume = volume;
        }
    }

    static bool LoadMuteState()
    {
        // Only the key's presence is read: SaveMuteState writes the key when muted and deletes it
        // when not.
        return PlayerPrefs.HasKey(k_muteSound);
    }

    static void SaveMuteState()
    {
        if (muted)
            PlayerPrefs.SetString(k_muteSound, "true");
        else if (PlayerPrefs.HasKey(k_muteSound))
            PlayerPrefs.DeleteKey(k_muteSound);
    }

    /// <summary>
    /// The state is also written on each change, as a mobile OS may close the app without this.
    /// </summary>
    void OnApplicationQuit()
    {
        SaveMuteState();
    }
}

/*
 * Plays a click clip through its own added AudioSource, wiring itself to the sibling Button unless
 * AddListener is off, and keeps the volume at 0 or 1 as the mute setting changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MonoBehaviour {

    public AudioClip ClickSound;
    private AudioSource _audioSource;
    public bool AddListener = true;

    void Start()
    {
        if (AddListener)
        {
            GetComponent<Button>().onClick.AddListener(PlaySound);
        }
        _audioSource = gameObject.AddComponent<AudioSource>();
        if (MuteButton.IsMuted())
        {
            _audioSource.volume = 0;
        }
    }

    void OnEnable()
    {
        MuteButton.OnSoundChange += ToggleSound;
    }

    void OnDisable()
    {
        MuteButton.OnSoundChange -= ToggleSound;
    }

    void ToggleSound(bool muted)
    {
        // OnEnable can run before Start creates the source, so early mute events are ignored;
        // Start then reads the current mute state.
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

    public void PlaySound()
    {
        _audioSource.PlayOneShot(ClickSound);
    }
}

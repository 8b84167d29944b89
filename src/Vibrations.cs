/*
 * Lets the player switch haptic feedback on or off with a button and saves the choice in
 * PlayerPrefs. The setting lives in a static flag, so the static Trigger works without an instance
 * and forwards to iOSHapticFeedback only while the flag is on. On devices without vibration
 * support, the component destroys its own object and forces the flag off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Vibrations : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Text _buttonText;

    private static bool vibrationsEnabled;
    
    private const string kPlayerPrefsVibrations = "IdleBalls.Vibrations";
    
    
    private void Awake()
    {
        if (DeviceIsCompatibleWithVibrations())
        {
            // A missing key defaults to 1, so vibrations start enabled, and any stored value of 1
            // or more counts as on.
            vibrationsEnabled = PlayerPrefs.GetInt(kPlayerPrefsVibrations, 1) >= 1;
            _button.onClick.AddListener(ToggleVibrations);

            UpdateUI();
        }
        else
        {
            Disable();
        }
    }

    private bool DeviceIsCompatibleWithVibrations()
    {
        return SystemInfo.supportsVibration;
    }

    private void Disable()
    {
        Destroy(gameObject);
        vibrationsEnabled = false;
    }

    #region On/Off

    private void ToggleVibrations()
    {
        vibrationsEnabled = !vibrationsEnabled;
        SavePrefs();
        
        UpdateUI();
    }
    
    private void SavePrefs()
    {
        PlayerPrefs.SetInt(kPlayerPrefsVibrations, vibrationsEnabled ? 1 : 0);
    }

    private void UpdateUI()
    {
        if (vibrationsEnabled)
        {
            _buttonText.text = "Disable";
        }
        else
        {
            _buttonText.text = "Enable";
        }
    }

    #endregion

    #region public methods

    public static void Trigger(iOSHapticFeedback.iOSFeedbackType feedbackType)
    {
        if (vibrationsEnabled)
        {
            iOSHapticFeedback.Instance.Trigger(feedbackType);
        }
    }

    #endregion
}

/*
 * Disable locks the button for delay seconds, then Enable unlocks it, polling every 0.5 seconds
 * while the score text reads exactly "0".
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectButton : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Button button;

    [SerializeField]
    UnityEngine.UI.Text scoreText;

    [SerializeField]
    private float delay = 5;

    public void Disable()
    {
        button.interactable = false;
        // Invoke finds Enable by name, so renaming that method breaks the unlock.
        Invoke("Enable", delay);
    }

    private void Enable()
    {
        if (scoreText.text == "0")
        {
            button.interactable = false;
            Invoke("Enable", 0.5f);
            return;
        }
        button.interactable = true;
    }
}

/*
 * Shows an upgrade indicator in one of two modes: an arrow sprite for an unlocked upgrade, or lock
 * and unlock sprites for a locked one. In both modes the active flag picks the color. In lock mode
 * it also picks the unlock or lock sprite, and a sprite is assigned only when it differs from the
 * current one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeArrow : MonoBehaviour
{

    [SerializeField] Image Image;
    [SerializeField] Color upgradeColorActive;
    [SerializeField] Color upgradeColorInactive;
    [SerializeField] Sprite iconNormal;
    [SerializeField] Sprite iconLocked;
    [SerializeField] Sprite iconUnlock;

    public void SetUpgradeArrow(bool active)
    {
        var color = active ? upgradeColorActive : upgradeColorInactive;
        if (Image.sprite != iconNormal)
        {
            Image.sprite = iconNormal;
        }
        Image.color = color;
    }

    public void SetUpgradeLock(bool active)
    {
        var color = active ? upgradeColorActive : upgradeColorInactive;
        Image.color = color;
        if (active)
        {
            if (Image.sprite != iconUnlock)
            {
                Image.sprite = iconUnlock;
            }
        }
        else
        {
            if (Image.sprite != iconLocked)
            {
                Image.sprite = iconLocked;
            }
        }
    }

}

/*
 * Switches between a large gauge image and the two XP bars, all found by name in the scene. The
 * chosen state and color are kept so Initialize can reapply them once those objects exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugUIManager {
    Image bigGaugeObj;
    GameObject xpBar;
    GameObject xpBarCollect;
    bool bigGauge;
    Color bigGaugeColor = Color.white;

    public DebugUIManager() {
        SetBigGauge(false);
    }

    public void Initialize() {
        SetBigGauge(bigGauge);
        SetBigGaugeColor(bigGaugeColor);
    }

    public void SetBigGauge(bool enabled) {
        bigGauge = enabled;
        // The scene is searched only while no gauge image is cached. A Unity object that has been
        // destroyed compares equal to null, so after a reload the search runs again.
        if (bigGaugeObj == null && GameObject.Find("BigGauge") != null) {
            bigGaugeObj = GameObject.Find("BigGauge").GetComponent<Image>();
            xpBar = GameObject.Find("XPBar");
            xpBarCollect = GameObject.Find("XPBarCollect");
        }
        if (bigGaugeObj != null) bigGaugeObj.gameObject.SetActive(bigGauge);
        if (xpBar != null) xpBar.SetActive(!bigGauge);
        if (xpBarCollect != null) xpBarCollect.SetActive(!bigGauge);
    }

    public bool GetBigGauge() {
        return bigGauge;
    }

    public Color GetBigGaugeColor() {
        return bigGaugeColor;
    }

    public void SetBigGaugeColor(Color color) {
        bigGaugeColor = color;
        if (bigGaugeObj != null) {
            bigGaugeObj.color = bigGaugeColor;
        }
    }
}

/*
 * Fills a shop heading and its description; the description is cleared when none is passed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopLabel : MonoBehaviour {

    [SerializeField] Text labelText;
    [SerializeField] Text descText;

    public void SetLabel(string label, string desc = "")
    {
        labelText.text = label;
        descText.text = desc;
    }

}

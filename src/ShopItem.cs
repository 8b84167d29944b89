/*
 * Asset created from the editor menu that describes one shop entry by name, icon, value, cost and
 * one of three item types.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShopItem", menuName = "rennodor/ShopItem")]
public class ShopItem : ScriptableObject
{
    public enum ItemType
    {
        Currency,
        Timewarp,
        Multiplier
    }

    public string Name;
    public Sprite Icon;
    public int Value;
    public int Cost;
    public ItemType Type;
}

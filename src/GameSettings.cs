/*
 * Project-wide tuning asset holding block life and size values, tap auto-touch timing, shop items
 * and particle prefabs. CreateAssetMenu lets instances be made from the editor, and GameManager
 * exposes the assigned one statically.
 */
using UnityEngine;

[CreateAssetMenu]
public class GameSettings : ScriptableObject {
    public Block BlockPrefab;

    [Header("Blocks Settings")]
    public double BlocksBaseLife = 100;
    public float BlocksLifeMultiplier = 1.5f;

    public float BlocksSize = 0.8f;
    public float BlocksSizeInterval = 0.3f;

    [Header("Tap Settings")]
    public bool UseAutoTouch = true;
    public float TapAutoTouchDelay = 0.15f;

    public Gradient TapParticlesFeverGradient;

    [Header("Shop Settings")]
    public ShopItem[] ShopItems;
    public Sprite ShopNoAdsIcon;

    [Header("Particles")]
    public GameObject TapHitParticlesPrefab;
    public GameObject CirclePopPrefab;
}

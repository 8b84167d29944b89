/*
 * Asset created from the editor menu that holds one upgrade's display info, cost and value curve
 * parameters, behaviour flags, prestige unlock settings, tutorial texts and levels, speed and a
 * particle prefab; it only stores data and has no logic of its own.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "UpgradeData", menuName = "rennodor/UpgradeData")]
public class UpgradeData : ScriptableObject
{
    [Header("Display")]
    public string Id;
    public LocalizedString Name;
    public Sprite Icon;

    [Header("Curve")]
    public double BaseCost;
    public float CostMultiplier;
    public double BaseValue;
    public double ValueMultiplier;
    
    [Header("Settings")]
    [Tooltip("If enabled, the power will be an exponential.")]
    public bool PowerIsExp;
    
    [Tooltip("If enabled, the next upgrade will always be higher than the previous one.")]
    public bool MinimumProgressEnabled;
    
    [Tooltip("If enabled, the first buy will be free.")]
    public bool FirstLevelFree;

    [Header("Prestige")] 
    public bool IsPrestige;
    public int PrestigeLevelUnlock;
    
    [Header("Tutorial")]
    public string[] TutorialTexts;
    /// <summary>
    /// Kept as an array separate from TutorialTexts; nothing here checks that the two arrays have
    /// equal lengths.
    /// </summary>
    public int[] TutorialLevels;

    [Header("Other")]
    public float Speed;

    public GameObject ImpactParticles;
}

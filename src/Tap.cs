/*
 * Adds the damage reported through OnBlockHit to a lifetime total, a list of every hit and two
 * period counters. GetActiveGeneration and GetHits each return their counter and reset it to zero.
 * Each reading therefore covers only the time since the previous read.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tap : MonoBehaviour
{
    public Upgrade Upgrade;

    private UpgradeUI _ui;

    private double _totalScore;
    private List<double> _revenus;

    private double _currentGeneration;
    private int _currentHits;
    
    private void Start()
    {
        _revenus = new List<double>();
    }

    public void OnBlockHit(double damage)
    {
        _totalScore += damage;
        
        _currentGeneration += damage;
        
        _revenus.Add(damage);
        _currentHits++;
    }
    
    public double GetTotalScore()
    {
        return _totalScore;
    }
    
    public double GetAverageRevenu()
    {
        double total = 0;
        // Averages every hit recorded since Start, not only the current period.
        foreach (double val in _revenus)
        {
            total += val;
        }

        // With no recorded hits the result is 0 instead of a division by zero.
        if(_revenus.Count > 0)
        {
            return total / _revenus.Count;
        }

        return 0;
    }

    public double GetActiveGeneration()
    {
        double generation = _currentGeneration;
        _currentGeneration = 0;

        return generation;
    }

    public int GetHits()
    {
        int hits = _currentHits;
        _currentHits = 0;

        return hits;
    }

}

/*
 * Writes exponentially growing base costs and base values into the upgrades held by this object's
 * children, where the first child carries a Tap and each later child a Ball. SetupCost and
 * SetupPower each gather the upgrades, overwrite every entry from index BallOffset onward using
 * that index minus LevelOffset as the exponent, and log the written numbers.
 */
using UnityEngine;
using System;

public class BallSetupHelper : MonoBehaviour
{
    public float BaseCost;
    public float CostMultiplier;

    public int BallOffset;
    public int LevelOffset;

    public float BasePower;
    public float PowerMultiplier;

    #region upgrades finders
    /// <summary>
    /// The result has one slot per child: slot 0 comes from child 0's Tap, and every other slot
    /// from the Ball at the same child index.
    /// </summary>
    private Upgrade[] GetUpgrades()
    {
        Upgrade[] res = new Upgrade[transform.childCount];
        
        res[0] = transform.GetChild(0).GetComponent<Tap>().Upgrade;

        for(int i = 1; i < res.Length; i++)
        {
            res[i] = transform.GetChild(i).GetComponent<Ball>().Upgrade;
        }

        return res;
    }

    private Ball[] GetBalls()
    {
        Ball[] res = new Ball[transform.childCount - 1];
        
        for(int i = 1; i < transform.childCount; i++)
        {
            res[i - 1] = transform.GetChild(i).GetComponent<Ball>();
        }

        return res;
    }
    #endregion

    #region setups
    public void SetupCost()
    {
        Upgrade[] ups = GetUpgrades();
        string toPrint = BallOffset + ": ";
        for(int i = BallOffset; i < ups.Length; i++)
        {
            // Example: LevelOffset 2, BaseCost 10 and CostMultiplier 3 give index 4 a cost of 10 *
            // 3^2 = 90; indices below LevelOffset produce negative exponents, so fractions of
            // BaseCost.
            ups[i].data.BaseCost = GetCost(i - LevelOffset);
            toPrint += ups[i].data.BaseCost + ", ";
        }
        Debug.Log(toPrint);
    }

    public void SetupPower()
    {
        Upgrade[] ups = GetUpgrades();
        string toPrint = BallOffset + ": ";
        for (int i = BallOffset; i < ups.Length; i++)
        {
            ups[i].data.BaseValue = GetPower(i - LevelOffset);
            toPrint += ups[i].data.BaseValue + ", ";
        }
        Debug.Log(toPrint);
    }
    #endregion

    #region augment formula
    private double GetCost(int level)
    {
        return BaseCost * Math.Pow(CostMultiplier, level);
    }

    private double GetPower(int level)
    {
        return BasePower * Math.Pow(PowerMultiplier, level);
    }
    #endregion
}

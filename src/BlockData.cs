/*
 * Plain serializable holder for a life value, its maximum and a Vector3 position.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockData
{
    public double Life;

    public double MaxLife;

    public Vector3 Position;
}

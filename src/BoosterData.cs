/*
 * Serializable record of one booster's running state, stack, start time and duration.
 */
using System;

[Serializable]
public class BoosterData
{
    public string Id;
    public bool IsBoosterRunning;
    public int BoosterStack;
    public string BoosterStartedTime;
    public int BoosterTotalDuration;
}

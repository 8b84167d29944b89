// Stands in for the iOSHapticFeedback plugin: each trigger is kept and logged.
using System;
using System.Collections.Generic;

public class iOSHapticFeedback
{
    public enum iOSFeedbackType { ImpactLight, ImpactHeavy }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

    public readonly List<iOSFeedbackType> Triggered = new List<iOSFeedbackType>();

    iOSHapticFeedback() { }

    public void Trigger(iOSFeedbackType feedbackType)
    {
        Triggered.Add(feedbackType);
        Console.Error.WriteLine("[iOSHapticFeedback] " + feedbackType);
    }
}

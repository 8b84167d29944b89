using System;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    public static DateTime GetNotificationTime(int day)
    {
        // Current day
        DateTime dt = DateTime.Now.AddDays(day);

        // Add intial time
        dt = new DateTime(dt.Year, dt.Month, dt.Day);
        // Start of the target day plus 19 hours gives 7pm local time.
        dt = dt.AddHours(19); // 7pm

        return dt;
    }

    public static void ClearNotifications()
    {
    }

    public static void PushRevenuNotification(double revenu, int day)
    {
    }

    public static void PushRevenuNotification(double revenu, DateTime date)
    {
    }
}

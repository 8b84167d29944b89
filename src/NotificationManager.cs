using System;
using Unity.Notifications.Android;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    private const string ChannelId = "revenue";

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
        AndroidNotificationCenter.CancelAllScheduledNotifications();
    }

    public static void PushRevenuNotification(double revenu, int day)
    {
        PushRevenuNotification(revenu, GetNotificationTime(day));
    }

    public static void PushRevenuNotification(double revenu, DateTime date)
    {
        AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel(ChannelId, "Revenue", "Earnings waiting in the game", Importance.Default));
        AndroidNotificationCenter.SendNotification(new AndroidNotification("Your balls kept working!", "Come back to collect " + revenu.ToShortString() + "!", date), ChannelId);
    }
}

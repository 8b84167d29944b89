/*
 * Schedules Android local notifications that tell the player how much revenue is waiting,
 * registering the channel before each send.
 */
using System;
using Unity.Notifications.Android;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    private const string ChannelId = "revenue";

    /// <summary>
    /// Returns local midnight a given number of days from now, plus 19 hours. Called with 1 at
    /// 15:30, it gives tomorrow at 19:00.
    /// </summary>
    public static DateTime GetNotificationTime(int day)
    {
        // Current day
        DateTime time = DateTime.Now.AddDays(day);

        // Add intial time
        time = new DateTime(time.Year, time.Month, time.Day);
        time = time.AddHours(19); // 7pm

        return time;
    }

    public static void ClearNotifications()
    {
        AndroidNotificationCenter.CancelAllScheduledNotifications();
    }

    public static void PushRevenuNotification(double revenue, int day)
    {
        PushRevenuNotification(revenue, GetNotificationTime(day));
    }

    public static void PushRevenuNotification(double revenue, DateTime date)
    {
        AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel(ChannelId, "Revenue", "Earnings waiting in the game", Importance.Default));
        AndroidNotificationCenter.SendNotification(new AndroidNotification("Your balls kept working!", "Come back to collect " + revenue.ToShortString() + "!", date), ChannelId);
    }
}

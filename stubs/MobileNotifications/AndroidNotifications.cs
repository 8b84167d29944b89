// Stands in for Unity Mobile Notifications on Android (Unity.Notifications.Android): scheduled notifications are kept in a list.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance { Default }

    public class AndroidNotificationChannel
    {
        /// <summary>
        /// Name, description and importance are dropped here, while Unity's channel keeps them in
        /// properties of those names.
        /// </summary>
        public AndroidNotificationChannel(string id, string name, string description, Importance importance) { Id = id; }
        public string Id { get; set; }
    }

    public class AndroidNotification
    {
        public AndroidNotification(string title, string text, DateTime fireTime) { Title = title; Text = text; FireTime = fireTime; }
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime FireTime { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        public static readonly List<AndroidNotificationChannel> Channels = new List<AndroidNotificationChannel>();
        public static readonly List<(int Id, string ChannelId, DateTime FireTime, string Title, string Text)> Scheduled = new List<(int, string, DateTime, string, string)>();
        static int lastId;

        static void Log(string m) { Console.Error.WriteLine("[AndroidNotificationCenter] " + m); }

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            Channels.RemoveAll(c => c.Id == channel.Id);
            Channels.Add(channel);
            Log("channel " + channel.Id);
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            Scheduled.Add((++lastId, channelId, notification.FireTime, notification.Title, notification.Text));
            Log("scheduled #" + lastId + " at " + notification.FireTime.ToString("yyyy-MM-dd HH:mm") + ": " + notification.Title + " / " + notification.Text);
            return lastId;
        }

        public static void CancelAllScheduledNotifications() { Scheduled.Clear(); Log("cancelled all scheduled"); }
    }
}

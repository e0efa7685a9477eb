// Stand-in for the device's local-notification service: what is scheduled and cleared is recorded
// in Scheduled (one entry per id; scheduling an id again replaces it) and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class HLocalNotification
{
    public class Notification
    {
        public int Id;
        public DateTime Time;
        /// <summary>TimeSpan.Zero for a notification that fires once.</summary>
        public TimeSpan Interval;
        public string Title;
        public string Text;
    }

    private static readonly List<Notification> scheduled = new List<Notification>();

    /// <summary>The notifications scheduled now.</summary>
    public static IReadOnlyList<Notification> Scheduled
    {
        get { return scheduled; }
    }

    public static void Initialize(bool isTest)
    {
        Debug.Log("[LocalNotification] initialize, test: " + isTest);
    }

    public static void SendNotification(int id, DateTime time, string title, string text, Color color, string language, string tag)
    {
        Add(new Notification { Id = id, Time = time, Interval = TimeSpan.Zero, Title = title, Text = text });
    }

    public static void SendRepeatingNotification(int id, DateTime first, TimeSpan interval, string title, string text, Color color, string language, string tag)
    {
        Add(new Notification { Id = id, Time = first, Interval = interval, Title = title, Text = text });
    }

    public static void ClearNotifications(List<int> ids)
    {
        scheduled.RemoveAll(n => ids.Contains(n.Id));
        Debug.Log("[LocalNotification] clear " + string.Join(",", ids));
    }

    private static void Add(Notification notification)
    {
        scheduled.RemoveAll(n => n.Id == notification.Id);
        scheduled.Add(notification);
        Debug.Log(string.Format("[LocalNotification] {0} at {1} every {2}: {3}", notification.Id, notification.Time, notification.Interval, notification.Text));
    }
}

// Stand-in for the Android local-notification plug-in (global LocalNotification class): a device
// stand-in that keeps the scheduled notifications and the cancelled ids.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode
    {
        Inexact = 0,
        Exact = 1,
        ExactAndAllowWhileIdle = 2,
    }

    public class Notification
    {
        public int Id;
        public long DelaySeconds;
        public string Title;
        public string Message;
        public NotificationExecuteMode Mode;
    }

    /// <summary>Notifications waiting on the device, by id order of scheduling.</summary>
    public static readonly List<Notification> Scheduled = new List<Notification>();

    /// <summary>Every id passed to CancelNotification, in order.</summary>
    public static readonly List<int> Cancelled = new List<int>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        // A new notification with an id already scheduled replaces it, as on Android.
        Scheduled.RemoveAll(n => n.Id == id);
        Scheduled.Add(new Notification { Id = id, DelaySeconds = delay, Title = title, Message = message, Mode = executeMode });
    }

    public static void CancelNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Cancelled.Add(id);
    }
}

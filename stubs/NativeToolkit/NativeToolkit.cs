// Stand-in for NativeToolkit (device notifications and rate dialog): plain; keeps what is scheduled, the rate dialog answers with a set value.
using System;
using System.Collections.Generic;

public static class NativeToolkit
{
    public class Notification { public int id; }

    public static readonly List<Notification> notifications = new List<Notification>();   // scheduled, not yet cleared
    public static string rateAnswer;   // what the rate dialog answers; null: left unanswered (no callback)
    public static int rateDialogs;     // rate dialogs shown

    public static void ClearAllLocalNotifications() { notifications.Clear(); }

    public static void ScheduleLocalNotification(string title, string message, int id, int delayInMinutes, string sound,
        bool vibrate, string smallIcon, string largeIcon)
    {
        notifications.RemoveAll(n => n.id == id);   // the same id replaces the pending one
        notifications.Add(new Notification { id = id });
    }

    public static void RateApp(string title, string message, string rateButton, string laterButton, string neverButton, string appleId, Action<string> callback)
    {
        rateDialogs++;
        if (rateAnswer != null) callback?.Invoke(rateAnswer);
    }
}

// Stand-in for NativeToolkit (device notifications and rate dialog): plain; keeps what is scheduled, the rate dialog answers with a set value or RATE_ANSWER.
using System;
using System.Collections.Generic;

public static class NativeToolkit
{
    public class Notification { public int id; }

    public static readonly List<Notification> notifications = new List<Notification>();   // scheduled, not yet cleared
    public static string rateAnswer;   // what the rate dialog answers; null: RATE_ANSWER, or left unanswered (no callback) when unset
    public static int rateDialogs;     // rate dialogs shown

    public static void ClearAllLocalNotifications() { notifications.Clear(); }

    public static void ScheduleLocalNotification(string title, string message, int id, int delayInMinutes, string sound,
        bool vibrate, string smallIcon, string largeIcon)
    {
        notifications.RemoveAll(n => n.id == id);   // the same id replaces the pending one
        notifications.Add(new Notification { id = id });
        UnityEngine.Debug.Log("Notification " + id + " scheduled: " + title + ", in " + delayInMinutes + " minutes");
    }

    public static void RateApp(string title, string message, string rateButton, string laterButton, string neverButton, string appleId, Action<string> callback)
    {
        rateDialogs++;
        UnityEngine.Debug.Log("Rate dialog: " + title);
        string answer = rateAnswer ?? Environment.GetEnvironmentVariable("RATE_ANSWER");
        if (answer != null) callback?.Invoke(answer);
    }
}

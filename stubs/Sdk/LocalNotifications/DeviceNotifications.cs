// Stand-in for the device's local-notification service (Android's alarm/notification manager behind JALNEDOR.LocalNotification):
// nothing is shown here; it records what is scheduled and what is cancelled.
using System.Collections.Generic;

public static class DeviceNotifications
{
    public class Entry
    {
        public int id;
        public string title;
        public string message;
        public string largeIcon;
        public string smallIcon;
        public long delaySeconds;
        public bool sound;
        public bool cancelled;
    }

    // Every notification scheduled, in order; a cancelled one keeps its place with cancelled = true.
    public static readonly List<Entry> Scheduled = new List<Entry>();

    public static IEnumerable<Entry> Pending
    {
        get { foreach (var e in Scheduled) if (!e.cancelled) yield return e; }
    }

    // A new notification with the id of a pending one replaces it, as on the device.
    public static void Schedule(int id, string title, string message, string largeIcon, string smallIcon, long delaySeconds, bool sound)
    {
        foreach (var e in Scheduled) if (e.id == id) e.cancelled = true;
        Scheduled.Add(new Entry { id = id, title = title, message = message, largeIcon = largeIcon, smallIcon = smallIcon, delaySeconds = delaySeconds, sound = sound });
    }

    public static void CancelAll()
    {
        foreach (var e in Scheduled) e.cancelled = true;
    }
}

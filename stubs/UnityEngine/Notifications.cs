// Stand-in for the Android notification plug-in: prints and keeps reminders.
using UnityEngine;

namespace Assets.SimpleAndroidNotifications;

public enum NotificationIcon { Bell, Message, Clock }

public static class NotificationManager {
	internal static List<string> reminders = new();
	public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell) {
		var s = $"Reminder in {(long)delay.TotalSeconds} s: {title}: {message}";
		reminders.Add(s);
		Host.Print(s);
	}
	public static void CancelAll() { reminders.Clear(); Host.Print("Reminders cancelled"); }
}

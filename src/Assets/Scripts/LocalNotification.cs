/*
 * Schedules and cancels the device's local notifications through DeviceNotifications.
 */
namespace JALNEDOR {
	//端末のローカル通知の登録・解除
	public static class LocalNotification {
		//delaySeconds秒後に通知する。アイコンがnullなら端末側の既定アイコン
		public static void SetNotificationAndroid(int id, string title, string message, string largeIcon, string smallIcon, int delaySeconds, bool sound) {
			// A zero or negative delay schedules nothing.
			if (delaySeconds <= 0) return;
			DeviceNotifications.Schedule(id, title, message, largeIcon, smallIcon, delaySeconds, sound);
		}

		public static void CancelAllLocalNotifications() {
			DeviceNotifications.CancelAll();
		}
	}
}

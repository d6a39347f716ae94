/*
 * Schedules Android local notifications when the app pauses or quits, and cancels them all at
 * start and on resume. Three candidates are checked in order: the box unlock countdown, the free
 * box countdown, and a five-minute reminder when a box slot is filled but no unlock is running.
 * Each enabled candidate with a positive delay gets the next id, starting from 1. Nothing is
 * scheduled when the notification setting is 0.
 */
using UnityEngine;

public class LocalNotificationController : MonoBehaviour {

	public static string AppTitleJP = "ボウリング ストライク";
	public static string AppTitleEN = "Bowling Strike";

	public static string Message1JP = "宝箱のアンロックが完了しました！";
	public static string Message2JP = "Free Boxが開けられるようになりました！";
	public static string Message3JP = "アンロックを開始していない宝箱があります！";
	public static string Message1EN = "Treasure box unlocking is completed!";
	public static string Message2EN = "Free Box can now be opened!";
	public static string Message3EN = "There is a treasure box that has not started unlocking!";
	
	public class NotificationMaster {
		public bool isUse;
		public int timeSeconds;
		public string messageJP = string.Empty;
		public string messageEN = string.Empty;
		public NotificationMaster(bool isUse, int timeSeconds, string messageJP, string messageEN) {
			this.isUse = isUse;
			this.timeSeconds = timeSeconds;
			this.messageJP = messageJP;
			this.messageEN = messageEN;
		}
	}

	public bool Use1 {
		get { return BoxManager.OpenCountDown; }
	}
	public int Time1 {
		// Countdown times are truncated to whole seconds; a result of 0 skips that notification.
		get { return (int)BoxManager.OpenCountTime; }
	}
	public bool Use2 {
		get { return FreeBoxParent.CountDown; }
	}
	public int Time2 {
		get { return (int)FreeBoxParent.CountDownTime; }
	}
	public bool Use3 {
		get {
			bool result = false;
			for (int i = 0; i < BoxManager.BoxIDs.Length; i++) {
				// A nonzero id marks an occupied box slot.
				if (0 != BoxManager.BoxIDs[i]) {
					result = true;
					break;
				}
			}
			return !BoxManager.OpenCountDown && result;
		}
	}
	public int Time3 {
		get { return (5 * 60); }
	}
	
	private void SetNotification() {
		if (SaveData.ConfigNotificatioin == 0) return;

		NotificationMaster[] notificationMasters = new NotificationMaster[]
		{
			new NotificationMaster(Use1, Time1, Message1JP, Message1EN),
			new NotificationMaster(Use2, Time2, Message2JP, Message2EN),
			new NotificationMaster(Use3, Time3, Message3JP, Message3EN)
		};


		// Any language other than Japanese uses the English title and messages.
		string appTitle = AppTitleJP;
		if (Language.NowLanguage == Language.LANGUAGE.Japanese) {
			appTitle = AppTitleJP;
		}
		else {
			appTitle = AppTitleEN;
		}

		int id = 0;
		for (int i = 0; i < notificationMasters.Length; i++) {
			NotificationMaster nm = notificationMasters[i];
			if (nm.isUse) {
				int time = nm.timeSeconds;
				if (time > 0) {
					string strMessage = string.Empty;
					if (Language.NowLanguage == Language.LANGUAGE.Japanese) {
						strMessage = nm.messageJP;
					}
					else {
						strMessage = nm.messageEN;
					}
					// Ids count only scheduled notifications; if just the second and third
					// qualify, they get ids 1 and 2.
					id++;
					JALNEDOR.LocalNotification.SetNotificationAndroid(id, appTitle, strMessage, null, null, time, true);			
				}	
			}

		}
	}
	private void RemoveNotification() {
		JALNEDOR.LocalNotification.CancelAllLocalNotifications();
	}
	private void Start() {
		RemoveNotification();
	}
	/// <summary>
	/// Pausing schedules and resuming cancels, so pending notifications are cleared once the user
	/// returns.
	/// </summary>
	private void OnApplicationPause(bool pause) {
		if (pause) {
			SetNotification();
		}
		else {
			RemoveNotification();
		}
	}
	private void OnApplicationQuit() {
		SetNotification();

	}
}

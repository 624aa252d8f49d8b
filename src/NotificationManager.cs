/*
 * Central access point for popups, banners and delayed notifications. Notify and Confirm
 * instantiate popup prefabs under the main canvas, and Banner picks error or info colors for the
 * shared NotificationBanner. Persistent notifications map an id to a UnityEvent. When one is
 * scheduled with save, its id goes into a saved waiting list before the delay. On the next Start
 * every stored id fires again at once, until RemoveWaitingNotification drops it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class NotificationManager : MonoBehaviour {
	static NotificationManager instance;
	public static NotificationManager Instance {
		get {
			return instance;
		}
	}
	
	[System.Serializable]
	public struct PersistentNotification {
		public string id;
		public UnityEngine.Events.UnityEvent method;
	}
	public PersistentNotification[] persistentNotifications;
	Dictionary<string, PersistentNotification> persistentNotificationsDictionary = new Dictionary<string, PersistentNotification>();
	List<string> waitingNotifications = new List<string>();

	public GameObject notificationPopupPrefab;
	public GameObject confirmPopupPrefab;
	public Transform mainCanvas;
	public NotificationBanner banner;
	public Color infoBackground;
	public Color infoText;
	public Color errorBackground;
	public Color errorText;

	void Awake() {
		// Set in Awake so other components can use Instance in their Start.
		instance = this;
	}

	void Start() {
		foreach (PersistentNotification p in persistentNotifications) {
			// Duplicate ids make Dictionary.Add throw, and a saved id missing from this array
			// makes the lookup below throw.
			persistentNotificationsDictionary.Add(p.id, p);
		}

		if (ES2.Exists("save?tag=PersistentNotifications")) {
			waitingNotifications = ES2.LoadList<string>("save?tag=PersistentNotifications");
			// Replayed immediately with no delay; the list is not cleared, so the replay repeats
			// on later loads until the id is removed.
			foreach (string id in waitingNotifications) {
				persistentNotificationsDictionary[id].method.Invoke();
			}
		}
	}

	public void Notify(LostPhone.Intent intent, string contentKey) {
		GameObject p = Instantiate(notificationPopupPrefab);
		p.GetComponent<NotificationPopup>().Show(intent, contentKey);
		p.transform.SetParent(mainCanvas, false);
	}

	public void Confirm(LostPhone.Intent intent, string contentKey) {
		GameObject p = Instantiate(confirmPopupPrefab);
		p.GetComponent<ConfirmPopup>().Show(intent, contentKey);
		p.transform.SetParent(mainCanvas, false);
	}

	public void Banner(string text, float duration = 2, string type = "info") {
        // Any type other than error gets info colors.
        switch (type) {
            case "error":
                Banner(text, duration, errorBackground, errorText);
                break;
            case "info":
            default:
			    Banner(text, duration, infoBackground, infoText);
                break;
        }
	}

	public void HideBanner() {
        banner.Close();
	}

	void Banner(string text, float duration, Color backgroundColor, Color textColor) {
		banner.SetColors(backgroundColor, textColor);
		banner.Show(text, duration);
	}

	public void RemoveWaitingNotification(string id) {
		// Removes only the first occurrence, then rewrites the saved list.
		waitingNotifications.Remove(id);
		ES2.Save(waitingNotifications, "save?tag=PersistentNotifications");
	}

	public void InvokePersistentNotification(string id, float time, bool save = true) {
		StartCoroutine(PersistentNotificationCoroutine(id, time, save));
	}

	public IEnumerator PersistentNotificationCoroutine(string id, float time, bool save) {
		// Saved before waiting, so quitting during the delay still replays the notification on the
		// next load.
		if (save) {
			waitingNotifications.Add(id);
			ES2.Save(waitingNotifications, "save?tag=PersistentNotifications");
		}
		yield return new WaitForSeconds(time);
		persistentNotificationsDictionary[id].method.Invoke();
	}
}

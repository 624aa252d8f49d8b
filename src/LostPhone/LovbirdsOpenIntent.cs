/*
 * Opens the dating app from a notification. It goes home, loads the app, logs into the given
 * account, opens the messages list and then the contact's conversation.
 */
using UnityEngine;

namespace LostPhone {
	public class LovbirdsOpenIntent : Intent {
		string accountName;
		string contact;

		public LovbirdsOpenIntent(string accountName, string contact) {
			this.accountName = accountName;
			this.contact = contact;
		}

		public override void Execute() {
			FakeOS.Instance.Home();
			FakeOS.Instance.LoadApp("dating", 1);
			// All three components are fetched from whatever app is current after LoadApp, in
			// login, list, conversation order.
			FakeOS.Instance.GetCurrentApp().GetComponent<DatingApp>().LoginFromNotification(accountName);
			FakeOS.Instance.GetCurrentApp().GetComponent<DatingProfileApp>().OpenMessagesList();
			FakeOS.Instance.GetCurrentApp().GetComponent<DatingMessagesList>().OpenConversationFromNotification(contact);
		}

		public override void PlaySFX() {
			SoundManager.Instance.PlaySFX("popupLovbirds");
		}
	}
}

/*
 * An intent that goes home, loads the messages list app and has it open the conversation whose
 * sanitized name matches contact, with the message popup sound.
 */
using UnityEngine;

namespace LostPhone {
	public class MessagesOpenIntent : Intent {
        string contact;

        public MessagesOpenIntent(string contact) {
            this.contact = contact;
        }

        public override void Execute() {
			FakeOS.Instance.Home();
			FakeOS.Instance.LoadApp("messageslist", 1);
            FakeOS.Instance.GetCurrentApp().GetComponent<MessagesListApp>().OpenMessagesFromNotification(contact);
        }
        
		public override void PlaySFX() {
			SoundManager.Instance.PlaySFX("popupMessage");
		}
	}
}

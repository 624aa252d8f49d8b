/*
 * An intent that returns home, loads the email app and asks it to open the emails for a subject,
 * passing an optional replacement value.
 */
using UnityEngine;

namespace LostPhone {
    public class EmailOpenIntent : Intent {
        string subject;
        string replaceValue;

        public EmailOpenIntent(string subject, string replaceValue = "") {
            this.subject = subject;
            this.replaceValue = replaceValue;
        }
        
        public override void Execute() {
            FakeOS.Instance.Home();
            FakeOS.Instance.LoadApp("email", 1);
            // GetCurrentApp is read right after LoadApp, so it expects the email app to be current
            // by then.
            FakeOS.Instance.GetCurrentApp().GetComponent<EmailApp>().OpenEmailsFromNotification(subject, replaceValue);
        }

		public override void PlaySFX() {
            SoundManager.Instance.PlaySFX("popupMessage");
		}
	}
}

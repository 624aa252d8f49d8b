/*
 * Collects emails under one subject and raises conversation flags once any added email has an
 * attachment or sits in the inbox folder. Conversations are ordered by their latest email outside
 * the waiting folder.
 */
using System;
using System.Collections.Generic;

namespace LostPhone {
	public class EmailConversation {
		public LocalizedField subject;
		public List<Email> emails;
        public bool hasAttachment;
        public bool hasInbox;
		
		public EmailConversation() {}

		public EmailConversation(LocalizedField subject) {
			this.subject = subject;
			this.emails = new List<Email>();
			this.hasAttachment = false;
            this.hasInbox = false;
		}

		public void AddEmail(Email e) {
			if (e.hasAttachment) {
				hasAttachment = true;
			}
            if (e.folder == "inbox") {
                hasInbox = true;
            }
			emails.Add(e);
		}

		/// <summary>
		/// GetLatestEmail reads from the end of the list, so this ascending sort should run before
		/// it.
		/// </summary>
		public void SortEmails() {
			emails.Sort(Email.SortByDateAscending);
		}
        
        public Email GetLatestEmail() {
            // Scans from the newest email for the first one outside the waiting folder. If every
            // email is waiting, it falls back to emails[0]; an empty list throws there.
            for (int i = emails.Count - 1; i >= 0; i--) {
                if (emails[i].folder != "waiting") {
                    return emails[i];
                }
            }
            return emails[0];
		}

		public static int SortByDateDescending(EmailConversation c1, EmailConversation c2) {
			return c2.GetLatestEmail().dateTime.CompareTo(c1.GetLatestEmail().dateTime);
		}
	}
}

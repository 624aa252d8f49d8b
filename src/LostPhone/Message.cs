/*
 * A phone text message whose sent field holds a status string. Its comparison keeps drafts at the
 * end of an ascending sort.
 */
using System;

namespace LostPhone {
    public class Message {
		public LocalizedField contact;
		public string sent;
		public LocalizedField text;
		public DateTime dateTime;
		
		public Message(LocalizedField contact, string sent, LocalizedField text, DateTime dateTime) {
			this.contact = contact;
			this.sent = sent;
			this.text = text;
			this.dateTime = dateTime;
        }

        /// <summary>
        /// Because drafts sort last, Contact.GetLastMessage can skip them by walking back from the
        /// end of the list.
        /// </summary>
        public static int SortByDateAscending(Message m1, Message m2) {
            if (m1.sent == "draft" && m2.sent != "draft") {
                return 1;
            }
            else if (m2.sent == "draft" && m1.sent != "draft") {
                return -1;
            }
            return m1.dateTime.CompareTo(m2.dateTime);
        }
	}
}

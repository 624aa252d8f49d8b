/*
 * A Lovbirds message holds contact, status string, text and date. Its comparison places every
 * draft after all non-drafts and otherwise orders by date.
 */
using System;

namespace LostPhone {
    public class LovbirdsMessage {
        public string contact;
        public string sent;
        public LocalizedField text;
        public DateTime dateTime;
        
        public LovbirdsMessage() {}

        public LovbirdsMessage(string contact, string sent, LocalizedField text, DateTime dateTime) {
            this.contact = contact;
            this.sent = sent;
            this.text = text;
            this.dateTime = dateTime;
        }

        public static int SortByDateAscending(LovbirdsMessage m1, LovbirdsMessage m2) {
            // Example: a draft dated earlier still sorts after a sent message dated later, while
            // two drafts compare by date.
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

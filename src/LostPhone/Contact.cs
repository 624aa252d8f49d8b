/*
 * Groups the messages exchanged with one contact and derives a lowercase, space-free key from the
 * invariant name for lookups. It also caches the latest message that is neither draft nor waiting,
 * and the newest-first contact ordering uses that cached message.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace LostPhone {
    public class Contact {
        public string identifier;
        public LocalizedField name;
        public List<Message> messages;
        public Sprite portrait;
        public string sanitizedName;
        Regex accentsSanitizer = new Regex("[é|è]");
        Regex spacesSanitizer = new Regex(" ");
        public Message lastMessage;
        
        public Contact(string identifier, LocalizedField name) {
            this.identifier = identifier;
            this.name = name;
            this.messages = new List<Message>();
            
            // Example: " Hélène Roy " is trimmed and lowered to "hélène roy", accents become
            // "helene roy", then spaces go, giving "heleneroy".
            string s = name.getInvariantText().Trim().ToLower();
            s = accentsSanitizer.Replace(s, "e");
            s = spacesSanitizer.Replace(s, string.Empty);
            this.sanitizedName = s;
        }

        public void AddMessage(Message m) {
            messages.Add(m);
        }

        /// <summary>
        /// The result is cached in lastMessage, so callers that change message statuses set
        /// lastMessage to null to get it recomputed.
        /// </summary>
        public Message GetLastMessage() {
            if (lastMessage == null) {
                int i = messages.Count - 1;
                // Walks back from the end past draft and waiting entries, relying on an ascending
                // sort that puts drafts last. The loop stops at index 0, so index 0 is returned
                // whatever its status. With no messages, i is -1 and the indexer throws.
                while (i > 0 && (messages[i].sent == "draft" || messages[i].sent == "waiting")) { i--; }
                lastMessage = messages[i];
            }
            return lastMessage;
        }

        /// <summary>
        /// Orders contacts newest first by their cached last message, filling that cache for each
        /// contact as a side effect.
        /// </summary>
        public static int SortByLatestDescending(Contact c1, Contact c2) {
            Message m1 = c1.GetLastMessage();
            Message m2 = c2.GetLastMessage();
            return m2.dateTime.CompareTo(m1.dateTime);
        }
    }
}

/*
 * Data record of one forum post: topic, username, localized text and timestamp, with no behavior
 * of its own.
 */
using System;

namespace LostPhone {
    public class ForumPost {
        public string topic;
        public string username;
        public LocalizedField text;
        public DateTime dateTime;
        
        public ForumPost(string topic, string username, LocalizedField text, DateTime dateTime) {
            this.topic = topic;
            this.username = username;
            this.text = text;
            this.dateTime = dateTime;
        }
    }
}

/*
 * Plain data holder for an attachment: identifier, type, and whether and when it was downloaded.
 */
using System;

namespace LostPhone {
    public class AbstractAttachment {
        public string identifier;
        public string type;
        public bool downloaded;
        public DateTime downloadDate;

        public AbstractAttachment() {
            
        }

        public AbstractAttachment(string identifier, string type) {
            this.identifier = identifier;
            this.type = type;
            this.downloaded = false;
            // new DateTime() equals DateTime.MinValue, so a fresh attachment has no real download
            // date.
            this.downloadDate = new DateTime();
        }
    }
}

/*
 * One email with sender, folder, subject, body and date. The constructor flags an attachment when
 * the localized body contains a bracketed token.
 */
using System;
using System.Text.RegularExpressions;

namespace LostPhone {
    public class Email {
        public LocalizedField contact;
        public string folder;
		public LocalizedField subject;
		public LocalizedField text;
		public DateTime dateTime;
    	public bool hasAttachment;
		
		public Email() {}

		public Email(LocalizedField contact, string folder, LocalizedField subject, LocalizedField text, DateTime dateTime) {
			this.contact = contact;
            this.folder = folder;
			this.subject = subject;
			this.text = text;
			this.dateTime = dateTime;
            // The lazy .*? matches the shortest bracketed span, so "see [photo1] here" succeeds.
            // The text checked is the language current at construction time.
            Match match = Regex.Match(text.getLocalizedText(), @"(\[.*?\])", RegexOptions.Multiline);
            this.hasAttachment = match.Success;
        }

        public static int SortByDateAscending(Email m1, Email m2) {
            return m1.dateTime.CompareTo(m2.dateTime);
        }
	}
}

/*
 * Gallery image record with thumbnail and full sprites. Its download date starts equal to its
 * date, and entries sort by download date.
 */
using System;
using UnityEngine;

namespace LostPhone {
    public class GalleryEntry {
        public string identifier;
        public DateTime date;
        public DateTime downloadDate;
        public Sprite thumbnail;
        public Sprite full;
        public bool attachment;
        public bool read;
        
        public GalleryEntry() {}

        public GalleryEntry(string identifier, DateTime date, bool attachment) {
            this.identifier = identifier;
            this.date = date;
            this.downloadDate = date;
            this.attachment = attachment;
            // Only attachments start unread; images that are not attachments count as already
            // read.
            this.read = !attachment;
        }

        /// <summary>
        /// Compares downloadDate rather than date, so downloaded attachments sort by when they
        /// arrived.
        /// </summary>
        public static int SortByDateAscending(GalleryEntry e1, GalleryEntry e2) {
            return e1.downloadDate.CompareTo(e2.downloadDate);
        }
    }
}

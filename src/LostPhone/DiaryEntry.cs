/*
 * A diary record holds a date, a mood string and localized text, with a comparison that puts
 * entries in chronological order.
 */
using System;

namespace LostPhone {
    public class DiaryEntry {
        public DateTime dateTime;
        public LocalizedField text;
        public string mood;
        
        public DiaryEntry(DateTime dateTime, string mood, LocalizedField text) {
            this.dateTime = dateTime;
            this.mood = mood;
            this.text = text;
        }

        public static int SortByDateAscending(DiaryEntry e1, DiaryEntry e2) {
            return e1.dateTime.CompareTo(e2.dateTime);
        }
    }
}

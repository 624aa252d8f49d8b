/*
 * A calendar entry holds a date and localized text, with a comparison that orders entries newest
 * first.
 */
using System;

namespace LostPhone {
    public class CalendarEntry {
        public DateTime dateTime;
        public LocalizedField text;
        
        public CalendarEntry(DateTime dateTime, LocalizedField text) {
            this.dateTime = dateTime;
            this.text = text;
        }

        /// <summary>
        /// Swapping the operands reverses CompareTo, so List.Sort puts later dates first.
        /// </summary>
        public static int SortByDateDescending(CalendarEntry e1, CalendarEntry e2) {
            return e2.dateTime.CompareTo(e1.dateTime);
        }
    }
}

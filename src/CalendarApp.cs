/*
 * Loads calendar entries from the CSV importer, sorts them, and writes them onto two prebuilt
 * month grids: December 2015 and January 2016. The day cells already exist as children of each
 * grid. A day that has entries is highlighted and opens a popup listing their times and texts. A
 * day without entries is disabled. The popup is animated with DOTween fades and slides, and
 * OnFocus rebuilds the grids once Start has loaded the data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using LostPhone;
using UnityEngine.UI;
using DG.Tweening;

public class CalendarApp : AbstractApp {
    private List<CalendarEntry> entries;

    public GameObject calendarEntryPrefab;
    public GameObject detailsTimePrefab;
    public GameObject detailsTextPrefab;

	public Transform detailsPopup;
	public Transform appContent;
	public Transform[] yearSeparators;
	public Transform[] monthSeparators;

    private bool started = false;

	private void Start () {
        entries = CSVImportManager.Instance.ParseCalendar();
        entries.Sort(CalendarEntry.SortByDateDescending);

        Show();

        started = true;
	}

    private void Show() {
        bool hasLastEntry = false;
        // Reads the last element, so an empty entry list throws here.
        CalendarEntry lastEntry = entries[entries.Count - 1];

        // Year minus 2015 indexes both separator arrays, so each needs at least two elements; 2015
        // is shown as month 12 and 2016 as month 1.
        for (int currentYear = 2015; currentYear <= 2016; currentYear++) {
            Transform yearSeparator = yearSeparators[currentYear - 2015];
            yearSeparator.GetComponentInChildren<Text>().text = currentYear.ToString();

            int currentMonth = currentYear == 2015 ? 12 : 1;

            Transform monthSeparator = monthSeparators[currentYear - 2015];
            monthSeparator.GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetText("interface", "month-" + currentMonth);

            Transform currentGrid = monthSeparator;

            DateTime d = new DateTime(currentYear, currentMonth, 1);

            // Maps the first day to 1 for Monday through 7 for Sunday. 1 Dec 2015 is a Tuesday,
            // giving 2; 1 Jan 2016 is a Friday, giving 5.
            int firstDay = d.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)d.DayOfWeek;

            // Tracks the weekday of each cell, starting at Monday, so the cells must run in rows
            // from Monday to Sunday.
            int dayIndex = 1;
            int startIndex = -1;

            int calObj = 0;
            foreach (Transform day in currentGrid) {
                if (!day.name.StartsWith("CalendarEntry")) {
                    continue;
                }

                calObj++;

                // The first cell whose weekday reaches firstDay becomes day 1. With firstDay 2,
                // cell 1 stays blank, and cell 2 sets startIndex 1, so dayNb = 2 - 1 = 1.
                if (startIndex == -1) {
                    if (dayIndex >= firstDay) {
                        startIndex = calObj - 1;
                    }
                }

                int dayNb = (calObj - startIndex);

                // Cells before the start, or past the month's day count (31 in both months), are
                // blanked and disabled.
                if (startIndex >= 0 && dayNb <= DateTime.DaysInMonth(currentYear, currentMonth)) {
                    day.Find("Day").GetComponent<Text>().text = dayNb.ToString();
                    day.Find("Letter").GetComponent<Text>().text = LocalizationManager.Instance.GetText("interface", "day-" + dayIndex.ToString()).Substring(0, 1);
                    // Matches entries by formatting their date without leading zeros, to equal the
                    // built string such as "5/12/2015".
                    List<CalendarEntry> entriesOnThisDay = entries.FindAll(e => e.dateTime.ToString("d/M/yyyy", CultureInfo.InvariantCulture) == dayNb + "/" + currentMonth + "/" + currentYear);

                    if (entriesOnThisDay.Count > 0) {
                        day.Find("Highlight").gameObject.SetActive(true);
                        // Show runs again on every focus, so old listeners are removed to keep one
                        // click from opening the popup several times.
                        day.GetComponent<Button>().onClick.RemoveAllListeners();
                        day.GetComponent<Button>().onClick.AddListener(() => {
                            SoundManager.Instance.PlaySFX("pop", 0f);
                            ShowDetails(entriesOnThisDay);
                        });

                        if (entriesOnThisDay[0].dateTime.ToString("d/M/yyyy") == lastEntry.dateTime.ToString("d/M/yyyy")) {
                            hasLastEntry = true;
                        }
                    } else {
                        day.GetComponent<Button>().enabled = false;
                    }
                } else {
                    day.Find("Day").GetComponent<Text>().text = string.Empty;
                    day.Find("Letter").GetComponent<Text>().text = string.Empty;
                    day.GetComponent<Button>().enabled = false;
                }

                dayIndex = (dayIndex + 1) % 7;
                if (dayIndex == 0) dayIndex = 7;
            }
        }
    }

    /// <summary>
    /// Sets the header from the first entry, removes rows from a previous opening, then adds a time
    /// row and a localized text row per entry, shown as 12-hour time.
    /// </summary>
    private void ShowDetails(List<CalendarEntry> entries) {
		Transform popupContent = detailsPopup.Find ("PopupContainer");
        popupContent.Find("CalendarPopupDate").GetComponent<Text>().text = entries[0].dateTime.ToString("dd/MM/yyyy");

        foreach(Transform child in popupContent) {
            if (child.name != "CalendarPopupDate") GameObject.Destroy(child.gameObject);
        }

        // Reverses a copy, because the list passed in is the one captured by the day's click
        // listener; reversing it in place would flip its order on every click.
        entries = new List<CalendarEntry>(entries);
        entries.Reverse();

        foreach (CalendarEntry entry in entries) {
            GameObject time = GameObject.Instantiate(detailsTimePrefab);
            time.GetComponentInChildren<Text>().text = entry.dateTime.ToString("hh:mm tt");
            time.transform.SetParent(popupContent, false);

            GameObject text = GameObject.Instantiate(detailsTextPrefab);
            text.GetComponent<Text>().text = entry.text.getLocalizedText();
            text.transform.SetParent(popupContent, false);
        }

		// Fades the backdrop image to half alpha and slides the container to y 0 over 0.2 seconds.
		detailsPopup.GetComponent<Image>().DOFade(0.5f, 0.2f);
		popupContent.GetComponent<RectTransform>().DOAnchorPosY(0, 0.2f, false);
        detailsPopup.gameObject.SetActive(true);
    }

    public void CloseDetails() {
        SoundManager.Instance.PlaySFX("pop", 0f);
        HideDetails();
    }

    public void HideDetails() {
		// Targets alpha 0 and y 200, the opposite of ShowDetails, then deactivates the popup.
		detailsPopup.GetComponent<Image>().DOFade(0f, 0.2f);
		detailsPopup.Find ("PopupContainer").GetComponent<RectTransform>().DOAnchorPosY(200, 0.2f, false);
        detailsPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true when the back press was used to close an open popup, and false to let it pass
    /// on.
    /// </summary>
    public override bool Back() {
        if (detailsPopup.gameObject.activeInHierarchy) {
            CloseDetails();
            return true;
        }

        return false;
    }

    public override void OnFocus() {
        // Entries are loaded in Start, so a focus before Start must not build the grids.
        if (!started) return;

        HideDetails();
        Show();
    }
}

/*
 * Every 20 seconds from start, reads the in-game date from FakeOS, saves it with ES2, and shows it
 * as day/month/year and 12-hour time.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Clock : MonoBehaviour {
    public Text dateDisplay;
    public Text timeDisplay;

    private void Start() {
        InvokeRepeating("UpdateClock", 0f, 20f);
    }

    private void UpdateClock() {
        DateTime d = FakeOS.Instance.GetCurrentDate();

        ES2.Save(d, "save?tag=CurrentDate");

        dateDisplay.text = d.ToString("dd/MM/yyyy");
        timeDisplay.text = d.ToString("hh:mm tt");
    }
}

/*
 * Switches between app screens on the phone, keeping a back stack of app names and updating the
 * border colour and app focus on each switch. Apps are looked up by name in the apps array. Start
 * records each app's resting Y so that Show can slide an app up from one screen height below. The
 * class also keeps the in-game clock: a base time, taken from the save or from startDate, plus the
 * seconds elapsed since Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;

public class FakeOS : MonoBehaviour {
    [Serializable]
    public struct App {
        public string name;
        public Transform transform;
    }

    public App[] apps;
    public Transform home;
    public BorderFiller borderFiller;
    public string startDate;

    private static FakeOS _instance;
    public static FakeOS Instance {
        get {
            return _instance;
        }
    }

    private string currentApp;
    private Stack<string> history = new Stack<string>();
    /// <summary>
    /// Holds the resting anchored Y of each app and is filled in Start; Show needs an entry here
    /// for every app it opens.
    /// </summary>
    private Dictionary<Transform, float> restY = new Dictionary<Transform, float>();
    private float sceneStartTime;
    private bool dateLoaded;
    private DateTime baseDate;
    private bool keyboardWasOpen;

    private void Awake() {
        _instance = this;
        sceneStartTime = Time.time;
    }

    private void Start() {
        foreach (App app in apps) {
            restY[app.transform] = ((RectTransform)app.transform).anchoredPosition.y;
            app.transform.gameObject.SetActive(false);
        }

        Home();
    }

    private void Update() {
        // The keyboard closes itself on Escape in its own Update, so last frame's state counts too.
        bool keyboardOpen = FullScreenKeyboard.Instance.gameObject.activeSelf;
        if (Input.GetKeyDown(KeyCode.Escape) && !keyboardOpen && !keyboardWasOpen) Back();
        keyboardWasOpen = keyboardOpen;
    }

    private Transform FindApp(string name) {
        foreach (App app in apps) {
            if (app.name == name) return app.transform;
        }
        return null;
    }

    public void LoadApp(string name, float transition) {
        // Opening the app that is already shown pushes nothing onto history; it only replays the
        // transition and OnFocus.
        if (currentApp != null && currentApp != name) {
            history.Push(currentApp);
            GetCurrentApp().gameObject.SetActive(false);
        }

        Show(name, transition);
    }

    private void Show(string name, float transition) {
        Transform app = FindApp(name);
        currentApp = name;
        home.gameObject.SetActive(false);
        app.gameObject.SetActive(true);

        RectTransform rt = (RectTransform)app;
        float y = restY[app];
        // With a transition of 1 and a rect 1280 high resting at 0, the app starts at -1280 and
        // tweens up to 0 over 1 second; a transition of 0 places it at rest at once.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, transition > 0f ? y - rt.rect.height : y);
        if (transition > 0f) rt.DOAnchorPosY(y, transition);

        borderFiller.SetApp(name);

        AbstractApp script = app.GetComponent<AbstractApp>();
        // OnFocus runs on every show, including when Back returns to an app from the stack.
        if (script != null) script.OnFocus();
    }

    public void Back() {
        if (currentApp == null) return;

        AbstractApp script = GetCurrentApp().GetComponent<AbstractApp>();
        // The app's own Back is asked first; a true result means the app handled the step
        // internally.
        if (script != null && script.Back()) return;

        if (history.Count == 0) {
            Home();
            return;
        }

        GetCurrentApp().gameObject.SetActive(false);
        // Returning through the stack uses no slide.
        Show(history.Pop(), 0f);
    }

    public void Home() {
        if (currentApp != null) GetCurrentApp().gameObject.SetActive(false);
        currentApp = null;
        // Home empties the back stack, so Back from the next app that is opened leads to home.
        history.Clear();
        home.gameObject.SetActive(true);
        borderFiller.SetApp("home");
    }

    public Transform GetCurrentApp() {
        return currentApp == null ? null : FindApp(currentApp);
    }

    public Transform GetPreviousApp() {
        return history.Count == 0 ? null : FindApp(history.Peek());
    }

    public DateTime GetCurrentDate() {
        if (!dateLoaded) {
            dateLoaded = true;
            if (ES2.Exists("save?tag=CurrentDate")) {
                baseDate = ES2.Load<DateTime>("save?tag=CurrentDate");
            } else {
                // Only the first call loads the base time; startDate must match "dd/MM/yyyy HH:mm"
                // in 24-hour form.
                baseDate = DateTime.ParseExact(startDate, "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
            }
        }

        // A base time of 10:00 and 90 seconds since Awake give 10:01:30.
        return baseDate.AddSeconds(Time.time - sceneStartTime);
    }
}

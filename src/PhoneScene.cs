// The start: builds the phone in code (the work the Unity scene and its prefabs did) and runs it.
using System;
using System.Collections.Generic;
using System.IO;
using LostPhone;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class PhoneScene {
    // Codes of the scene's popups, hinted by the data: flat 27 twice, Mum's birth year, the welcome e-mail, the game night's date.
    public const string WifiPassword = "2727", CalculatorCode = "1961", StartDate = "22/12/2015 10:00";
    /// <summary>
    /// Index 0 and index 1 belong to the two dating accounts, in the same order as the account
    /// buttons and passwordPopups.
    /// </summary>
    public static readonly string[] DatingPasswords = { "1408", "1712" };
    // App name, object name, home icon (sub-apps are reached from their parent app), border colour.
    static readonly (string app, string obj, bool icon, uint color)[] AppList = {
        ("calculator", "Calculator", true, 0x37474F), ("calculatorfolder", "CalculatorFolder", false, 0x263238),
        ("calendar", "Calendar", true, 0xE53935), ("contacts", "Contacts", true, 0x43A047),
        ("messageslist", "MessagesList", true, 0x1E88E5), ("messagesfull", "MessagesFull", false, 0x1E88E5),
        ("dating", "Dating", true, 0xEC407A), ("datingprofile", "DatingProfile", false, 0xEC407A),
        ("datingotherprofile", "DatingOtherProfile", false, 0xEC407A), ("datingmessages", "DatingMessages", false, 0xEC407A),
        ("datingmessagefull", "DatingMessageFullApp", false, 0xEC407A), ("browser", "Browser", true, 0xFB8C00),
        ("gallery", "Gallery", true, 0x8E24AA), ("gallerypicture", "GalleryPicture", false, 0x000000),
        ("music", "Music", true, 0xD81B60), ("settings", "Settings", true, 0x546E7A),
        ("weather", "Weather", true, 0x039BE5), ("email", "Email", true, 0xF4511E),
    };

    /// <summary>
    /// These are shared with the apps half of this partial class: the builders parent objects under
    /// them, and NewApp appends to apps, which later becomes FakeOS.apps.
    /// </summary>
    static Transform root, prefabs, appsRoot;
    static List<FakeOS.App> apps;

    /// <summary>
    /// Holds the command-line arguments; it stays empty unless Main is the entry point.
    /// </summary>
    static string[] options = new string[0];

    public static void Main(string[] args) {
        options = args;
        Player.Run(Build);
    }

    public static void Build() {
        root = new GameObject("Phone").transform;
        // The root stays inactive until the last line of Build, so every component is wired before
        // the hierarchy is switched on.
        root.gameObject.SetActive(false);
        // Templates live under this inactive container; copies made from them are reparented into
        // the visible screens.
        prefabs = Go("Prefabs", root, false).transform;
        apps = new List<FakeOS.App>();

        Transform sys = Go("System", root).transform;
        CSVImportManager csv = Comp<CSVImportManager>("CSVImportManager", sys);
        csv.interfaceFile = Asset("interface.csv");
        csv.calendarFile = Asset("calendar.csv");
        csv.messagesFile = Asset("messages.csv");
        csv.weatherFile = Asset("weather.csv");
        csv.galleryFile = Asset("gallery.csv");
        csv.lovbirdsProfilesFile = Asset("dating_profiles.csv");
        // Two dating message files, kept in the same order that Dating() reads them for avatars.
        csv.lovbirdsMessagesFiles = new[] { Asset("dating_messages_0.csv"), Asset("dating_messages_1.csv") };
        csv.philAnswersFile = Asset("phil_answers.csv");
        csv.emailFile = Asset("emails.csv");
        csv.forumTopicsFile = Asset("forum_topics.csv");
        csv.forumPostsFile = Asset("forum_posts.csv");
        csv.ululeBackersFile = Asset("backers.csv");
        LocalizationManager loc = Comp<LocalizationManager>("LocalizationManager", sys);
        SoundManager sound = Comp<SoundManager>("SoundManager", sys);
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        // Each clip is a name and a length in seconds; the apps call PlaySFX with these names,
        // such as "pop" and "sendMessage".
        sound.clips = new[] { Clip("pop", .2f), Clip("attachment", .8f), Clip("calculatorUnlock", 1.5f), Clip("popupLovbirds", 1f),
            Clip("popupMessage", 1f), Clip("popupValid", .4f), Clip("rightPassword", .8f), Clip("wrongPassword", .8f), Clip("sendMessage", .6f) };
        Comp<AchievementManager>("AchievementManager", sys);
        AttachmentManager attachments = Comp<AttachmentManager>("AttachmentManager", sys);
        WifiManager wifi = Comp<WifiManager>("WifiManager", sys);
        wifi.onlineIcon = Spr("wifi-on", 24, 24);
        wifi.offlineIcon = Spr("wifi-off", 24, 24);
        NotificationManager notifications = Notifications(sys);

        Transform bar = Go("StatusBar", root).transform;
        Clock clock = Comp<Clock>("Clock", bar);
        clock.dateDisplay = Txt("Date", clock.transform);
        clock.timeDisplay = Txt("Time", clock.transform);
        Image battery = Img("Battery", bar, "battery");
        battery.gameObject.AddComponent<BatteryLevel>();
        Img("Level", battery.transform, "battery-level").gameObject.AddComponent<LayoutElement>();
        wifi.networkIcon = Img("Wifi", bar);
        BorderFiller border = Comp<BorderFiller>("BorderFiller", root);
        border.panels = new[] { Img("PanelLeft", border.transform), Img("PanelRight", border.transform) };
        border.images = new[] { Img("PatternLeft", border.transform), Img("PatternRight", border.transform) };
        List<BorderFiller.AppBorderData> borders = new List<BorderFiller.AppBorderData>();
        // Every app gets a border entry in its AppList colour; only apps whose name starts with
        // "dating" get the hearts pattern.
        foreach (var a in AppList) {
            borders.Add(new BorderFiller.AppBorderData { appName = a.app, color = Col(a.color),
                image = a.app.StartsWith("dating") ? Spr("border-hearts", 20, 400) : null });
        }
        // Home has no app object but still needs an entry, because FakeOS.Home calls
        // SetApp("home").
        borders.Add(new BorderFiller.AppBorderData { appName = "home", color = Col(0x212121) });
        border.borders = borders.ToArray();

        Transform home = Go("Home", root).transform;
        foreach (var a in AppList) {
            if (a.icon) Icon(home, a.app);
        }
        Transform nav = Go("NavBar", root).transform;
        BtnText("Back", nav, "<", () => FakeOS.Instance.Back());
        BtnText("Home", nav, "O", () => FakeOS.Instance.Home());

        appsRoot = Go("Apps", root).transform;
        // Apps() sets the static fields that the next lines read, so it must run first.
        Apps();
        loc.languageRadioGroup = languages;
        sound.musicPlayerApp = music;
        attachments.galleryApp = gallery;
        attachments.musicPlayerApp = music;
        // These ids must match the strings used elsewhere: LovbirdsMessageBlock invokes
        // "PhilNotification", and EmailApp removes the waiting "NewPasswordReceivedNotification".
        notifications.persistentNotifications = new[] {
            Persistent("PhilNotification", datingFull.PhilNotification),
            Persistent("NewPasswordReceivedNotification", forumLogin.NewPasswordReceivedNotification) };

        // FakeOS.Update reads FullScreenKeyboard.Instance on every frame.
        Keyboard();
        RestartManager restart = Comp<RestartManager>("RestartManager", sys);
        // "--auto-restart Fr" turns auto-restart on and forces Fr, "--auto-restart" alone gives an
        // empty locale, and any other first argument leaves both off.
        restart.autoRestart = options.Length > 0 && options[0] == "--auto-restart";
        restart.forceLocaleOnRestart = restart.autoRestart && options.Length > 1 ? options[1] : string.Empty;
        restart.autoRestartSeconds = 300f;
        Comp<ScreenshotHelper>("ScreenshotHelper", sys);
        restartButton.onClick.AddListener(restart.RestartGameNonStatic);
        // The settings button and the button at the end of the credits both restart the game.
        Credits().onClick.AddListener(restart.RestartGameNonStatic);

        // FakeOS is added last, once apps holds every screen that NewApp made.
        FakeOS os = Comp<FakeOS>("FakeOS", sys);
        os.apps = apps.ToArray();
        os.home = home;
        os.borderFiller = border;
        os.startDate = StartDate;

        // The banner was created early, in Notifications, so it is moved to the last sibling to be
        // drawn over the keyboard, the credits and the screens added after it.
        notifications.banner.transform.SetAsLastSibling();
        root.gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds the notification manager with two popup prefabs and the banner, all under root. Each
    /// popup's content is an InterfaceText with an empty key, which RefreshText leaves untouched
    /// until a key is given.
    /// </summary>
    static NotificationManager Notifications(Transform sys) {
        NotificationManager n = Comp<NotificationManager>("NotificationManager", sys);
        n.mainCanvas = root;
        n.infoBackground = Col(0x323232);
        n.infoText = Color.white;
        n.errorBackground = Col(0xC62828);
        n.errorText = Color.white;

        GameObject p = Prefab("NotificationPopup");
        NotificationPopup popup = p.AddComponent<NotificationPopup>();
        // Half-transparent black dims the screen behind the popup.
        p.AddComponent<Image>().color = new Color(0f, 0f, 0f, .5f);
        Transform box = Go("PopupContainer", p.transform).transform;
        popup.content = Key("Content", box, string.Empty).GetComponent<InterfaceText>();
        popup.validButton = Btn("Ok", box, "popup-ok", null);
        n.notificationPopupPrefab = p;

        p = Prefab("ConfirmPopup");
        ConfirmPopup confirm = p.AddComponent<ConfirmPopup>();
        p.AddComponent<Image>().color = new Color(0f, 0f, 0f, .5f);
        box = Go("PopupContainer", p.transform).transform;
        confirm.content = Key("Content", box, string.Empty).GetComponent<InterfaceText>();
        confirm.validButton = Btn("Ok", box, "popup-ok", null);
        confirm.closeButton = Btn("Cancel", box, "popup-cancel", null);
        n.confirmPopupPrefab = p;

        Image banner = Img("Banner", root);
        n.banner = banner.gameObject.AddComponent<NotificationBanner>();
        Key("Text", banner.transform, string.Empty);
        return n;
    }

    static NotificationManager.PersistentNotification Persistent(string id, UnityAction action) {
        // Wraps a plain action in the UnityEvent that the manager invokes by id.
        NotificationManager.PersistentNotification p = new NotificationManager.PersistentNotification { id = id, method = new UnityEvent() };
        p.method.AddListener(action);
        return p;
    }

    static void Keyboard() {
        Image bg = Img("Keyboard", root);
        // The background is fully transparent at build time, and this Image is handed to the
        // keyboard as backgroundColor.
        bg.color = new Color(0f, 0f, 0f, 0f);
        FullScreenKeyboard k = bg.gameObject.AddComponent<FullScreenKeyboard>();
        k.backgroundColor = bg;
        Transform box = Go("Container", bg.transform).transform;
        k.keyboardContainer = (RectTransform)box;
        k.displayText = Txt("Display", box);
        k.numberButtons = new Button[10];
        // numberButtons[i] is labelled with the digit i, so each index equals its key's value.
        for (int i = 0; i < 10; i++) k.numberButtons[i] = BtnText("Key" + i, box, i.ToString(), null);
        k.backButton = BtnText("Backspace", box, "<-", null);
        Btn("Submit", box, "keyboard-submit", k.Submit);
        BtnText("Close", box, "X", k.Close);
    }

    /// <summary>
    /// Builds the credits with an inactive, auto-scrolling panel. A tap on the panel switches it to
    /// manual scrolling, and Build wires the returned restart button.
    /// </summary>
    static Button Credits() {
        ScrollingCredits credits = Comp<ScrollingCredits>("Credits", root);
        GameObject panel = Go("Panel", credits.transform, false);
        ScrollRect scroll = panel.AddComponent<ScrollRect>();
        AutoScroll auto = panel.AddComponent<AutoScroll>();
        auto.scrollOnStartup = true;
        auto.speed = .02f;
        auto.speedMultiplierStep = .05f;
        Key("Title", panel.transform, "credits-title");
        panel.AddComponent<Button>().onClick.AddListener(auto.SetManualControl);
        credits.content = Go("Content", panel.transform).transform;
        scroll.content = (RectTransform)credits.content;
        credits.panel = panel;
        credits.backerPrefab = Txt("Backer", prefabs).gameObject;
        return Btn("Restart", panel.transform, "settings-restart", null);
    }

    // ---- small builders ----
    static GameObject Go(string name, Transform parent, bool active = true) {
        GameObject g = new GameObject(name);
        // With worldPositionStays set to false, the new object keeps its local values under the
        // parent.
        if (parent != null) g.transform.SetParent(parent, false);
        if (!active) g.SetActive(false);
        return g;
    }

    static T Comp<T>(string name, Transform parent, bool active = true) where T : Component {
        return Go(name, parent, active).AddComponent<T>();
    }

    static GameObject Prefab(string name) {
        return Go(name, prefabs);
    }

    static Text Txt(string name, Transform parent, string text = "") {
        Text t = Comp<Text>(name, parent);
        t.text = text;
        return t;
    }

    // A Text whose content is the interface text of key, in the current language.
    static Text Key(string name, Transform parent, string key) {
        Text t = Txt(name, parent);
        t.gameObject.AddComponent<InterfaceText>().key = key;
        return t;
    }

    /// <summary>
    /// w and h size the sprite only when a sprite name is given; otherwise the Image has no sprite.
    /// </summary>
    static Image Img(string name, Transform parent, string sprite = null, float w = 100, float h = 100) {
        Image i = Comp<Image>(name, parent);
        if (sprite != null) i.sprite = Spr(sprite, w, h);
        return i;
    }

    static Button Btn(string name, Transform parent, string key, UnityAction action) {
        Button b = Comp<Button>(name, parent);
        // A null key leaves the button without a label, and a null action leaves it without a
        // listener, so callers can attach either later.
        if (key != null) Key("Label", b.transform, key);
        if (action != null) b.onClick.AddListener(action);
        return b;
    }

    /// <summary>
    /// The label is literal text and is not retranslated when the language switches.
    /// </summary>
    static Button BtnText(string name, Transform parent, string text, UnityAction action) {
        Button b = Btn(name, parent, null, action);
        Txt("Label", b.transform, text);
        return b;
    }

    // A popup: inactive dimmed background with a PopupContainer child.
    static Transform Popup(string name, Transform parent, out Transform container) {
        Image bg = Img(name, parent);
        // The background is transparent by default; PasswordPopup darkens it to half opacity.
        bg.color = new Color(0f, 0f, 0f, 0f);
        bg.gameObject.SetActive(false);
        container = Go("PopupContainer", bg.transform).transform;
        return bg.transform;
    }

    static Sprite Spr(string name, float w = 100, float h = 100) {
        return new Sprite(name, w, h);
    }

    static AudioClip Clip(string name, float length) {
        return new AudioClip(name, length);
    }

    static Color Col(uint rgb) {
        // Each byte becomes a channel from 0 to 1: 0xEC407A gives 236/255 ≈ 0.925, 64/255 ≈ 0.251
        // and 122/255 ≈ 0.478, with alpha 1.
        return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f, 1f);
    }

    static string DataPath(string file) {
        // Data files are read from a Data folder under the program's base directory.
        return Path.Combine(AppContext.BaseDirectory, "Data", file);
    }

    static TextAsset Asset(string file) {
        return new TextAsset(File.ReadAllText(DataPath(file)));
    }

    // Rows of a data file (header skipped), to name the placeholder art after the data.
    static List<List<string>> Rows(string file) {
        List<List<string>> rows = new List<List<string>>();
        fgCSVReader.LoadFromString(File.ReadAllText(DataPath(file)), (i, line) => {
            if (i > 0) rows.Add(new List<string>(line));
        });
        return rows;
    }

    static List<string> Column(string file, int column, Func<string, string> map) {
        List<string> values = new List<string>();
        foreach (List<string> row in Rows(file)) {
            // CSVImportManager skips the rows whose column 1 is empty.
            if (row.Count <= column || row[1] == string.Empty || row[column].Trim() == string.Empty) continue;
            string v = map(row[column].Trim());
            // Duplicates after mapping are dropped and first-seen order is kept: "x", " x " and
            // "y" give ["x", "y"].
            if (!values.Contains(v)) values.Add(v);
        }
        return values;
    }
}

/*
 * Exercises the settings app and behaviour that spans the whole phone. This covers wifi password
 * entry, language switching, the three ways the phone is rebuilt (restart button, F1 and idle
 * time), erasing data, screenshots, achievements printed to standard output, the full-screen
 * keyboard and collider mouse-over. Each test starts from PhoneTest's new save folder, so anything
 * expected to survive Restart must be saved during that same test. Achievement checks read log,
 * which collects console output from the end of the base constructor. S and Pop build paths into
 * the settings app and its wifi password popup.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Settings, restart, erase data, screenshots, achievements, keyboard, mouse-over.
public class SettingsTests : PhoneTest {
    const string S = "Phone/Apps/Settings/", Pop = S + "WifiPassword/PopupContainer/";

    static Color Tick(string lang) {
        return Player.Find(S + "Languages/" + lang + "/Tick").GetComponent<Image>().color;
    }

    [Fact]
    public void WifiPasswordConnectsAndStaysConnected() {
        Open("Settings");
        Assert.True(Player.Click(S + "Network"));
        // A wrong code leaves the popup open with an error, empties the input and keeps the wifi
        // icon off. Then 2727 is accepted and closes the popup.
        Type(Pop + "Input", "1234", Pop + "Ok");
        Assert.Equal("Wrong password", TextOf(Pop + "Wrong"));
        Assert.Equal("", TextOf(Pop + "Input/Value"));
        Assert.Equal("wifi-off", Player.Find("Phone/StatusBar/Wifi").GetComponent<Image>().sprite.name);
        Type(Pop + "Input", "2727", Pop + "Ok");
        Assert.False(Player.Find(S + "WifiPassword").activeSelf);
        Assert.Equal("wifi-on", Player.Find("Phone/StatusBar/Wifi").GetComponent<Image>().sprite.name);
        Assert.Equal("Connected", TextOf(S + "Network/Status"));
        NetworkSettingsApp app = Player.Find("Phone/Apps/Settings").GetComponent<NetworkSettingsApp>();
        Assert.Equal(app.connectedColor, app.connectedIcon.color);
        Assert.Contains("Achievement freewifi was unlocked!", log.ToString());
        // Once connected, tapping Network gives a Connected banner instead of reopening the popup,
        // and the other network only gives an out-of-range banner.
        Assert.True(Player.Click(S + "Network"));
        Assert.False(Player.Find(S + "WifiPassword").activeSelf);
        Assert.Equal("Connected", TextOf("Phone/Banner/Text"));
        Assert.True(Player.Click(S + "OtherNetwork"));
        Assert.Equal("Network out of range", TextOf("Phone/Banner/Text"));
        // The connection survives a restart on the same save folder.
        Restart();
        Assert.Equal("wifi-on", Player.Find("Phone/StatusBar/Wifi").GetComponent<Image>().sprite.name);
        Assert.Equal("Connected", TextOf(S + "Network/Status"));
    }

    // Every language has every interface text on screen (a missing one is an error line) and ticks its radio.
    [Fact]
    public void LanguageChangesTheTextsAndTicksItsRadio() {
        Open("Settings");
        RadioGroup group = Player.Find(S + "Languages").GetComponent<RadioGroup>();
        // Each click must switch the locale and give that language's tick the group's selected
        // colour.
        foreach (string lang in LocalizationManager.supportedLanguages) {
            Assert.True(Player.Click(S + "Languages/" + lang));
            Assert.Equal(lang, LocalizationManager.Instance.CurrentLocale);
            Assert.Equal(group.selectedColor, Tick(lang));
        }
        // After Fr is chosen, the earlier En tick goes back to the default colour, and the home
        // labels and contact names change to French too.
        Assert.True(Player.Click(S + "Languages/Fr"));
        Assert.Equal(group.defaultColor, Tick("En"));
        Assert.Equal("Redémarrer", TextOf(S + "Restart/Label"));
        Assert.Equal("Réglages", TextOf("Phone/Home/SettingsIcon/Label"));
        Player.Key(KeyCode.Escape);
        Open("Contacts");
        Assert.StartsWith("Alice jeux de société", TextOf("Phone/Apps/Contacts/ContactEntry/Name"));
        // English is restored, which matches what the base constructor sets.
        LocalizationManager.Instance.SwitchLanguage("En");
    }

    [Fact]
    public void RestartButtonF1AndIdleRebuildFromScratch() {
        // Connected is set directly on the manager. The restart button then builds a new FakeOS
        // with wifi off and no app open.
        WifiManager.Instance.Connected = true;
        FakeOS os = FakeOS.Instance;
        Open("Settings");
        Assert.True(Player.Click(S + "Restart"));
        Assert.NotSame(os, FakeOS.Instance);
        Assert.False(WifiManager.Instance.Connected);
        Assert.Null(FakeOS.Instance.GetCurrentApp());

        // An empty reader makes any console read reach the end of input at once.
        Console.SetIn(new StringReader(string.Empty));
        // With --auto-restart and De, F1 rebuilds the phone, and the new one keeps the De locale.
        PhoneScene.Main(new[] { "--auto-restart", "De" });
        os = FakeOS.Instance;
        Player.Key(KeyCode.F1);
        Assert.NotSame(os, FakeOS.Instance);
        Assert.Equal("De", LocalizationManager.Instance.CurrentLocale);
        LocalizationManager.Instance.SwitchLanguage("En");

        // Idle rebuild: waiting 299 s, clicking Home, then waiting another 299 s keeps the same
        // FakeOS, because only 299 s have passed since the click. Two more seconds make 301 s
        // idle, which rebuilds it, still in De. So the limit lies between 299 and 301 seconds
        // after the last input.
        os = FakeOS.Instance;
        Player.Wait(299f);
        Assert.True(Player.Click("Phone/NavBar/Home"));
        Player.Wait(299f);
        Assert.Same(os, FakeOS.Instance);
        Player.Wait(2f);
        Assert.NotSame(os, FakeOS.Instance);
        Assert.Equal("De", LocalizationManager.Instance.CurrentLocale);
        PhoneScene.Main(new string[0]);
        LocalizationManager.Instance.SwitchLanguage("En");
    }

    [Fact]
    public void EraseDataConfirmsThenResetsOrShowsTheCredits() {
        // On the first erase, with no ending saved, confirming unlocks reset, turns wifi off and
        // leaves no app open.
        WifiManager.Instance.Connected = true;
        Open("Settings");
        Assert.True(Player.Click(S + "Erase"));
        Assert.Equal("Erase all data?", TextOf("Phone/ConfirmPopup/PopupContainer/Content"));
        Assert.True(Player.Click("Phone/ConfirmPopup/PopupContainer/Ok"));
        Assert.Contains("Achievement reset was unlocked!", log.ToString());
        Assert.False(WifiManager.Instance.Connected);
        Assert.Null(FakeOS.Instance.GetCurrentApp());

        // With the EndingUnlocked tag saved, the same erase unlocks thetruth, deletes the tag and
        // shows the credits.
        ES2.Save(true, "save?tag=EndingUnlocked");
        Open("Settings");
        Assert.True(Player.Click(S + "Erase"));
        Assert.True(Player.Click("Phone/ConfirmPopup/PopupContainer/Ok"));
        Assert.Contains("Achievement thetruth was unlocked!", log.ToString());
        Assert.False(ES2.Exists("save?tag=EndingUnlocked"));
        Transform content = Player.Find("Phone/Credits/Panel/Content").transform;
        // The credits have one child per non-blank line of backers.csv, and the first child holds
        // the first line, trimmed.
        string[] backers = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "backers.csv"));
        Assert.Equal(Array.FindAll(backers, b => b.Trim() != "").Length, content.childCount);
        Assert.Equal(backers[0].Trim(), content.GetChild(0).GetComponent<Text>().text);
        ScrollRect scroll = Player.Find("Phone/Credits/Panel").GetComponent<ScrollRect>();
        // In Unity a vertical normalized position of 1 is the top, so a value under 0.99 after 2
        // seconds shows the credits have scrolled down.
        Player.Wait(2f);
        Assert.InRange(scroll.verticalNormalizedPosition, 0f, .99f);
    }

    [Fact]
    public void ScreenshotWritesAPngOfTheChosenSize() {
        string cwd = Directory.GetCurrentDirectory();
        try {
            // The current directory is shared by the whole process. The screenshots land under it,
            // and the log prints the relative path Screenshots/En. The finally block restores the
            // directory for the other tests.
            Directory.SetCurrentDirectory(saveFolder);
            // P, then Keypad3, then P give two shots: one 540 pixels wide and one 1620, three
            // times wider.
            Player.Key(KeyCode.P);
            Player.Key(KeyCode.Keypad3);
            Player.Key(KeyCode.P);
            string[] files = Directory.GetFiles(Path.Combine(saveFolder, "Screenshots", "En"));
            // A PNG stores its width big-endian in bytes 16 to 19, and only the low two bytes are
            // read, which is enough for widths under 65536. For 1620 those bytes are 6 and 84, and
            // 6 << 8 | 84 = 1620.
            int[] widths = Array.ConvertAll(files, f => { byte[] b = File.ReadAllBytes(f); return b[18] << 8 | b[19]; });
            // Sorting makes the check independent of the order in which the files are listed.
            Array.Sort(widths);
            Assert.Equal(new[] { 540, 1620 }, widths);
            Assert.Contains("Screenshot saved to Screenshots/En/" + Path.GetFileName(files[0]), log.ToString());
        } finally {
            Directory.SetCurrentDirectory(cwd);
        }
    }

    [Fact]
    public void AchievementsArePrinted() {
        AchievementManager.Instance.Unlock("freewifi");
        // Trim drops the line ending, and the equality also shows that nothing else was printed
        // since the base constructor.
        Assert.Equal("Achievement freewifi was unlocked!", log.ToString().Trim());
    }

    [Fact]
    public void KeyboardTypesWithinMaxLengthAndFillsTheField() {
        Open("Settings");
        Assert.True(Player.Click(S + "Network"));
        Assert.True(Player.Click(Pop + "Input"));
        // Key1 comes from a click, 2 from the top row and 9 from the keypad. Backspace then
        // removes the 9, leaving 12.
        Assert.True(Player.Click("Phone/Keyboard/Container/Key1"));
        Player.Key(KeyCode.Alpha2);
        Player.Key(KeyCode.Keypad9);
        Player.Key(KeyCode.Backspace);
        Assert.Equal("12", TextOf("Phone/Keyboard/Container/Display"));
        // Five more keys are pressed, but the display stops at six digits, so the 7 is dropped.
        foreach (KeyCode k in new[] { KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7 }) Player.Key(k);
        Assert.Equal("123456", TextOf("Phone/Keyboard/Container/Display"));
        // Return closes the keyboard and fills the field, masked with one dot per digit.
        Player.Key(KeyCode.Return);
        Assert.False(Player.Find("Phone/Keyboard").activeSelf);
        Assert.Equal("●●●●●●", TextOf(Pop + "Input/Value"));
        Assert.True(Player.Click(Pop + "Input"));
        Assert.Equal("123456", TextOf("Phone/Keyboard/Container/Display"));
        // Reopening shows the stored digits. Backspace then Escape closes the keyboard without
        // changing the field, which still holds 123456 while the wifi popup stays open.
        Assert.True(Player.Click("Phone/Keyboard/Container/Backspace"));
        Player.Key(KeyCode.Escape);
        Assert.False(Player.Find("Phone/Keyboard").activeSelf);
        Assert.True(Player.Find(S + "WifiPassword").activeInHierarchy);
        Assert.Equal("123456", Player.Find(Pop + "Input").GetComponent<FullscreenInput>().GetText());
    }

    [Fact]
    public void MouseOverFollowsTheCollider() {
        GameObject g = new GameObject("Hover");
        ((RectTransform)g.transform).anchoredPosition = new Vector2(200f, 300f);
        // The 100 by 50 box around (200, 300) spans x 150 to 250 and y 275 to 325. So (240, 320)
        // is inside, and (260, 300) is past the right edge.
        g.AddComponent<BoxCollider2D>().size = new Vector2(100f, 50f);
        ColliderDetectMouseover m = g.AddComponent<ColliderDetectMouseover>();
        Input.mousePosition = new Vector3(240f, 320f, 0f);
        Assert.True(m.isMouseOver());
        Input.mousePosition = new Vector3(260f, 300f, 0f);
        Assert.False(m.isMouseOver());
    }
}

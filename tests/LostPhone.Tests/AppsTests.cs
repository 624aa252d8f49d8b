/*
 * Drives the calculator, calendar, weather, gallery and music apps through Player clicks, swipes,
 * slides, key presses and waits, then checks the shown texts, colors, sprites and current app.
 * Paths are built from per-app prefixes, and small helpers wrap repeated steps such as keying a
 * calculator sequence or reading numbered entries off the screen dump. Several tests call Restart
 * partway through to check that state survives a new start. The calendar test switches
 * CultureInfo.CurrentCulture to de-DE before its restart and sets the saved culture back
 * afterwards.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppsTests : PhoneTest {
    /// <summary>
    /// Each prefix ends in a slash so a child name can be appended directly.
    /// </summary>
    const string Calc = "Phone/Apps/Calculator/", Cal = "Phone/Apps/Calendar/", Music = "Phone/Apps/Music/";

    /// <summary>
    /// Maps each character to a key name: the five operator characters index into the name array,
    /// and anything else, such as a digit, is used as is, so "12+30=" clicks Key1, Key2, KeyAdd,
    /// Key3, Key0, KeyEq, and every click must succeed.
    /// </summary>
    static void Keys(string keys) {
        foreach (char c in keys) {
            // IndexOf gives -1 for digits, which selects the plain KeyN name.
            int op = "+x/=C".IndexOf(c);
            Assert.True(Player.Click(Calc + "Key" + (op < 0 ? c.ToString() : new[] { "Add", "Mul", "Div", "Eq", "Clear" }[op])));
        }
    }

    [Fact]
    public void CalculatorComputesAndTheSecretCodeOpensTheFolder() {
        Open("Calculator");
        Keys("12+30=");
        Assert.Equal("42", TextOf(Calc + "Display"));
        // The result 42 stays as the left operand, so x2= gives 84.
        Keys("x2=");
        Assert.Equal("84", TextOf(Calc + "Display"));
        Keys("C");
        Assert.Equal("0", TextOf(Calc + "Display"));
        // Division by zero is expected to leave the display at 0.
        Keys("7/0=");
        Assert.Equal("0", TextOf(Calc + "Display"));
        // 1962 is evaluated without leaving the app, while 1961 plays the unlock sound and opens
        // the folder only after the wait.
        Keys("C1962=");
        Assert.Equal("Calculator", CurrentApp);
        Keys("C1961=");
        Assert.Equal("calculatorUnlock", SoundManager.Instance.audioSource.clip.name);
        Player.Wait(1.2f);
        Assert.Equal("CalculatorFolder", CurrentApp);
    }

    /// <summary>
    /// Foreach over a Transform visits only its direct children, in order, so the list keeps the
    /// popup's line order.
    /// </summary>
    static List<string> Details() {
        var texts = new List<string>();
        foreach (Transform t in Player.Find(Cal + "Details/PopupContainer").transform)
            if (t.name == "DetailsText") texts.Add(t.GetComponent<Text>().text);
        return texts;
    }

    [Fact]
    public void CalendarShowsTheMonthsAndTheDetailsOfADay() {
        Open("Calendar");
        string dec = Cal + "Content/Month2015/CalendarEntry", jan = Cal + "Content/Month2016/CalendarEntry";
        Assert.Equal("1", TextOf(dec + "1/Day"));
        Assert.Equal("1", TextOf(jan + "4/Day"));
        Assert.Equal("F", TextOf(jan + "4/Letter"));
        // Day 6 of January carries a highlight, day 22 of December does not, and tapping that
        // unhighlighted day is expected to fail.
        Assert.True(Player.Find(jan + "6/Highlight").activeSelf);
        Assert.False(Player.Find(dec + "22/Highlight").activeSelf);
        Assert.False(Player.Click(dec + "22"));
        // The two event lines for 24 December, expected oldest first.
        string[] oldestFirst = { "Buy flowers for Mum", "Christmas Eve at Mum's" };
        Assert.True(Player.Click(dec + "24"));
        Assert.Equal("24/12/2015", TextOf(Cal + "Details/PopupContainer/CalendarPopupDate"));
        Assert.Equal("11:00 AM", TextOf(Cal + "Details/PopupContainer/DetailsTime/Time"));
        Assert.Equal(oldestFirst, Details());
        Assert.True(Player.Click(Cal + "Details/Close"));
        Assert.False(Player.Find(Cal + "Details").activeSelf);
        Assert.True(Player.Click(dec + "24"));
        // Reopening the same day must give the same two lines, not a second appended copy.
        Assert.Equal(oldestFirst, Details());
        // Escape closes the details popup without leaving the calendar.
        Player.Key(KeyCode.Escape);
        Assert.False(Player.Find(Cal + "Details").activeSelf);
        Assert.Equal("Calendar", CurrentApp);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE the restarted calendar must still mark day 6 and open 24 December, so the
        // dates must not depend on the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Restart();
        Open("Calendar");
        Assert.True(Player.Find(jan + "6/Highlight").activeSelf);
        Assert.True(Player.Click(dec + "24"));
        // Restored so later tests run under the culture they started with.
        CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void WeatherShowsTheCitiesOfflineAndOnline() {
        string w = "Phone/Apps/Weather/", other = w + "OtherCities/WeatherEntry/";
        Open("Weather");
        Assert.Equal("Rivebourg", TextOf(w + "Main/Name"));
        Assert.Equal("ZIP 38512", TextOf(w + "Main/Zip"));
        Assert.True(Player.Find(w + "Main/OfflineWarning").activeSelf);
        Assert.False(Player.Find(w + "Main/Temperature").activeSelf);
        Assert.Equal("--", TextOf(other + "Temperature"));
        Player.Key(KeyCode.Escape);
        WifiManager.Instance.Connected = true;
        // Reopening after connecting replaces the offline warning with live temperatures and
        // sprites.
        Open("Weather");
        Assert.False(Player.Find(w + "Main/OfflineWarning").activeSelf);
        Assert.Equal("2", TextOf(w + "Main/Temperature"));
        Assert.Equal("weather-main", Player.Find(w + "Main/Background").GetComponent<Image>().sprite.name);
        Assert.Equal("14", TextOf(other + "Temperature"));
        Assert.Equal("Sunny", TextOf(other + "Description"));
        Assert.Equal("weather-sunny", Player.Find(other + "Background").GetComponent<Image>().sprite.name);
        // The component is fetched to compare which transform the scroll view shows.
        WeatherApp app = Player.Find(w.TrimEnd('/')).GetComponent<WeatherApp>();
        Player.Click(w + "OtherCities/ToggleOther");
        // Two taps with no wait between them are expected to end on the other cities, so the
        // second tap does not flip the view back.
        Player.Click(w + "OtherCities/ToggleOther");
        Player.Wait(1);
        Assert.Same(app.otherCitiesTransform, app.scrollRect.content);
        Player.Click(w + "OtherCities/ToggleOther");
        Player.Wait(1);
        Assert.Same(app.defaultTransform, app.scrollRect.content);
        Player.Click(w + "OtherCities/ToggleOther");
        Player.Wait(1);
        // Leaving the app while the other cities are shown is expected to reset the content to the
        // default view.
        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        Assert.Same(app.defaultTransform, app.scrollRect.content);
    }

    /// <summary>
    /// Scans the screen dump for lines ending in "] name" and keeps the number between the brackets
    /// of the last one, for example "  [12] GalleryEntry" gives "12"; it returns null when no line
    /// matches.
    /// </summary>
    static string LastNumbered(string name) {
        string n = null;
        foreach (string line in Player.Screen().Split('\n'))
            if (line.EndsWith("] " + name)) n = line.Trim().Substring(1, line.Trim().IndexOf(']') - 1);
        return n;
    }

    /// <summary>
    /// Page 0 moves one picture back and page 2 one forward, as the gallery test's calls show; the
    /// 1.2 s wait lets the new picture's name appear.
    /// </summary>
    static void SwipeTo(int page, string name) {
        Assert.True(Player.Swipe("Phone/Apps/GalleryPicture", page));
        Player.Wait(1.2f);
        Assert.Equal(name, TextOf("Phone/Apps/GalleryPicture/Name"));
    }

    [Fact]
    public void GalleryGroupsAndSwipesShownPictures() {
        string g = "Phone/Apps/Gallery/Content", p = "Phone/Apps/GalleryPicture";
        // A frame passes between the two downloads before the gallery opens.
        AttachmentManager.Instance.Download("IMG081220150615PM.jpg");
        Player.Frame();
        AttachmentManager.Instance.Download("IMG161220150922PM.jpg");
        Open("Gallery");
        Transform content = Player.Find(g).transform;
        // Child 12 is the date header for the downloads and child 13 the grid under it, whose
        // second entry starts in the unread color.
        Assert.Equal(14, content.childCount);
        Assert.Equal("- 22/12/2015 -", content.GetChild(12).GetComponentInChildren<Text>().text);
        GalleryEntry entry = content.GetChild(13).GetChild(1).GetComponent<GalleryEntry>();
        Assert.Equal(entry.unreadColor, entry.border.color);
        // Clicking the last gallery entry on the screen opens IMG161220150922PM.jpg, whose
        // download label carries the header date.
        Assert.True(Player.Click(LastNumbered("GalleryEntry")));
        Player.Wait(1.2f);
        Assert.Equal("IMG161220150922PM.jpg", TextOf(p + "/Name"));
        Assert.Equal("Taken on 16/12/2015", TextOf(p + "/Date"));
        Assert.Contains("22/12/2015", TextOf(p + "/Download"));
        SwipeTo(2, "IMG121220150418PM.jpg");
        // The download label is hidden for a picture that was not downloaded.
        Assert.False(Player.Find(p + "/Download").activeSelf);
        SwipeTo(0, "IMG161220150922PM.jpg");
        SwipeTo(0, "IMG081220150615PM.jpg");
        Player.Key(KeyCode.Escape);
        Player.Wait(1.2f);
        // The same grid slot is read again after leaving the picture view; viewing it is expected
        // to switch its border to the read color.
        entry = Player.Find(g).transform.GetChild(13).GetChild(1).GetComponent<GalleryEntry>();
        Assert.Equal(entry.readColor, entry.border.color);
    }

    /// <summary>
    /// Both properties look the object up on every access, so each read sees the current state.
    /// </summary>
    static string Title { get { return TextOf(Music + "Title"); } }
    static AudioSource Audio { get { return Player.Find("Phone/Apps/Music").GetComponent<AudioSource>(); } }

    [Fact]
    public void MusicPlaysThePlaylist() {
        Open("Music");
        Assert.Equal("Hiver", Title);
        Assert.True(Audio.isPlaying);
        // song11 stays hidden in the playlist until it is downloaded.
        Assert.False(Player.Find(Music + "Playlist/song11").activeSelf);
        Player.Click(Music + "Next");
        Assert.Equal("Dés en l'air", Title);
        Player.Click(Music + "Prev");
        Assert.Equal("Hiver", Title);
        Player.Click(Music + "PlayPause");
        Assert.False(Audio.isPlaying);
        Player.Click(Music + "PlayPause");
        Assert.True(Audio.isPlaying);
        Player.Click(Music + "Playlist/song03");
        Assert.Equal("Café noir", Title);
        // Half the slider lands between 77 and 79 seconds, so the track is about 156 s long.
        Player.Slide(Music + "Progress", 0.5f);
        Assert.InRange(Audio.time, 77f, 79f);
        // At 0.99 the track ends within the 3 s wait and playback moves on to the next title.
        Player.Slide(Music + "Progress", 0.99f);
        Player.Wait(3);
        Assert.Equal("Paper Planes", Title);
        Assert.True(Audio.isPlaying);
        Player.Click(Music + "Shuffle");
        // With shuffle on, each of five Next taps must change the title and never reach a track
        // whose artist contains Clément.
        for (int i = 0; i < 5; i++) {
            string before = Title;
            Player.Click(Music + "Next");
            Assert.NotEqual(before, Title);
            Assert.DoesNotContain("Clément", TextOf(Music + "Artist"));
        }
    }

    // A volume set just after opening its popup, the track, pause and shuffle survive a new start.
    [Fact]
    public void MusicStateIsRestoredOnANewStart() {
        // With song11 downloaded, Next from Hiver gives Thème du jeu instead of Dés en l'air.
        AttachmentManager.Instance.Download("song11");
        Open("Music");
        Player.Click(Music + "Next");
        Assert.Equal("Thème du jeu", Title);
        Player.Click(Music + "PlayPause");
        Player.Click(Music + "Shuffle");
        Player.Click(Music + "Volume");
        Assert.True(Player.Slide(Music + "VolumePopup/PopupContainer/VolumeSlider", 0.6f));
        Player.Wait(1);
        // A sound effect is expected to pull the music below 0.3, and after 3 s it returns to 0.6
        // within three decimal places.
        SoundManager.Instance.PlaySFX("attachment");
        Assert.True(Audio.volume < 0.3f);
        Player.Wait(3);
        Assert.Equal(0.6f, Audio.volume, 3);
        Player.Key(KeyCode.Escape);
        Assert.False(Player.Find(Music + "VolumePopup").activeSelf);
        Restart();
        // Title, pause and volume are checked after Restart before the app is reopened.
        Assert.Equal("Thème du jeu", Title);
        Assert.False(Audio.isPlaying);
        Assert.Equal(0.6f, Audio.volume, 3);
        Open("Music");
        Assert.True(Player.Find(Music + "Playlist/song11").activeSelf);
        // Shuffle was saved as on, so this tap turns it off and Next walks the playlist in order
        // from Thème du jeu.
        Player.Click(Music + "Shuffle");
        foreach (string song in new[] { "Dés en l'air", "Night Shift", "Café noir" }) {
            Player.Click(Music + "Next");
            Assert.Equal(song, Title);
        }
    }
}

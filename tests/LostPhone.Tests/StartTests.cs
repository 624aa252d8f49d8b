/*
 * Checks the phone right after a fresh start. The status bar should show 22/12/2015 at 10:00 AM,
 * wifi off and a battery bar wider than zero, and each app should open from its home icon and
 * return home with Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : PhoneTest {
    // The home screen, the status bar, and every app opened from its icon with its border colour, then back home.
    [Fact]
    public void EveryAppOpensFromItsIconAndTheBackKeyReturnsHome() {
        Assert.Equal("22/12/2015", TextOf("Phone/StatusBar/Clock/Date"));
        Assert.Equal("10:00 AM", TextOf("Phone/StatusBar/Clock/Time"));
        Assert.Equal("wifi-off", Player.Find("Phone/StatusBar/Wifi").GetComponent<Image>().sprite.name);
        Assert.True(Player.Find("Phone/StatusBar/Battery/Level").GetComponent<LayoutElement>().preferredWidth > 0);
        BorderFiller border = Player.Find("Phone/BorderFiller").GetComponent<BorderFiller>();
        // Each row holds the home icon prefix, the key in the border dictionary and the expected
        // app name.
        string[,] apps = {
            { "Calculator", "calculator", "Calculator" }, { "Calendar", "calendar", "Calendar" },
            { "Contacts", "contacts", "Contacts" }, { "MessagesList", "messageslist", "MessagesList" },
            { "Dating", "dating", "Dating" }, { "Browser", "browser", "Browser" }, { "Gallery", "gallery", "Gallery" },
            { "Music", "music", "Music" }, { "Settings", "settings", "Settings" }, { "Weather", "weather", "Weather" },
            { "Email", "email", "Email" } };
        for (int i = 0; i < apps.GetLength(0); i++) {
            Open(apps[i, 0]);
            Assert.Equal(apps[i, 2], CurrentApp);
            Assert.False(Player.Find("Phone/Home").activeSelf);
            // The first border panel takes the colour registered under the app's lowercase key.
            Assert.Equal(border.bordersDictionary[apps[i, 1]].color, border.panels[0].color);
            Player.Key(KeyCode.Escape);
            Assert.Null(FakeOS.Instance.GetCurrentApp());
            Assert.True(Player.Find("Phone/Home").activeSelf);
        }
    }
}

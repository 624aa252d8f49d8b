/*
 * Exercises the dating app: logins gated by Wi-Fi and a per-account password with a remember
 * toggle, own and other profiles in French, and the thread with Phil, where sent gallery photos
 * bring delayed replies, notifications, saved history and an achievement. Achievement keys are
 * collected through AchievementManager.OnUnlock, subscribed in the constructor and again by one
 * test after its restart. Helpers click targets by path or by the [n] number printed before a mark
 * on the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Dating login, profiles, messages and Phil's photos.
public class DatingTests : PhoneTest {
    const string Dating = "Phone/Apps/Dating/";
    /// <summary>
    /// Holds the achievement keys reported since the last Listen call.
    /// </summary>
    readonly List<string> unlocked = new List<string>();

    public DatingTests() {
        Listen();
    }

    void Listen() {
        // Clearing first makes a later check see only unlocks from this point on.
        unlocked.Clear();
        AchievementManager.Instance.OnUnlock += k => unlocked.Add(k);
    }

    // Taps the numbered object printed last before mark on the screen.
    static void ClickAt(string mark) {
        string s = Player.Screen();
        // i is where the mark starts and j the last '[' before it, so for "[7] Image <phil_free>"
        // the text between j and the next ']' is "7".
        int i = s.IndexOf(mark), j = s.LastIndexOf('[', i);
        Assert.True(i >= 0, "not shown: " + mark);
        Assert.True(Player.Click(s.Substring(j + 1, s.IndexOf(']', j) - j - 1)));
        Player.Wait(1.2f);
    }

    void Login(int account, string password = null) {
        Assert.True(Player.Click(Dating + "Account" + account));
        string popup = Dating + "Password" + account + "/PopupContainer/";
        // With a null password only the account is tapped, which tests a remembered login or the
        // missing connection.
        if (password != null) Type(popup + "Input", password, popup + "Ok");
        Player.Wait(1.2f);
    }

    /// <summary>
    /// 1712 is account 1's password; null relies on a remembered login.
    /// </summary>
    void OpenPhil(string password = "1712") {
        WifiManager.Instance.Connected = true;
        Open("Dating");
        Login(1, password);
        Assert.True(Player.Click("Phone/Apps/DatingProfile/Messages"));
        Player.Wait(1.2f);
        ClickAt("<phil_free>");
    }

    void SendPhoto(string picture) {
        // Sending opens the gallery, and picking a thumbnail returns to the full message view.
        ClickAt("SendPhoto");
        Assert.Equal("Gallery", CurrentApp);
        ClickAt("<" + picture + "-thumb>");
        Assert.Equal("DatingMessageFullApp", CurrentApp);
    }

    static void Confirm() {
        // Taps the Ok of the new message notification.
        Assert.Contains("\"New HeartBeep message\"", Player.Screen());
        ClickAt("] Ok");
    }

    [Fact]
    public void LoginNeedsWifiAndPasswordAndRemembers() {
        Open("Dating");
        AssertInOrder("\"Sam-thing\"", "\"Sam-thing-else\"");
        // Without Wi-Fi the tap shows an error banner and no password popup.
        Login(0);
        Assert.Equal("No connection", TextOf("Phone/Banner/Text"));
        Assert.Equal(NotificationManager.Instance.errorBackground, Player.Find("Phone/Banner").GetComponent<Image>().color);
        Assert.False(Player.Find(Dating + "Password0").activeSelf);

        Player.Click("Phone/NavBar/Home");
        Open("Settings");
        Assert.True(Player.Click("Phone/Apps/Settings/Network"));
        // Joining the network takes the Wi-Fi password 2727 in Settings.
        Type("Phone/Apps/Settings/WifiPassword/PopupContainer/Input", "2727", "Phone/Apps/Settings/WifiPassword/PopupContainer/Ok");
        Player.Click("Phone/NavBar/Home");
        Open("Dating");
        Login(0, "1234");
        Assert.Equal("Wrong password", TextOf(Dating + "Password0/PopupContainer/Wrong"));
        Type(Dating + "Password0/PopupContainer/Input", "1408", Dating + "Password0/PopupContainer/Ok");
        Player.Wait(1.2f);
        Assert.Equal("DatingProfile", CurrentApp);
        Assert.Contains("heart", unlocked);

        Player.Key(KeyCode.Escape);
        // Account 0 is remembered, so a bare tap opens the profile again, also after a restart.
        Login(0);
        Assert.Equal("DatingProfile", CurrentApp);
        Restart();
        Open("Dating");
        Login(0);
        Assert.Equal("DatingProfile", CurrentApp);
    }

    [Fact]
    public void FirstVisitAfterConnectingAsksPasswordAndUntickedRememberAsksAgain() {
        WifiManager.Instance.Connected = true;
        Open("Dating");
        Login(1);
        // The remember toggle starts on, so this tap turns it off.
        Assert.True(Player.Click(Dating + "Password1/PopupContainer/Remember"));
        Type(Dating + "Password1/PopupContainer/Input", "1712", Dating + "Password1/PopupContainer/Ok");
        Player.Wait(1.2f);
        Assert.Contains("heartheart", unlocked);
        Player.Key(KeyCode.Escape);
        // Without remember the bare tap stays on the account list, and after a restart the popup
        // comes back with the toggle still off.
        Login(1);
        Assert.Equal("Dating", CurrentApp);
        Restart();
        Open("Dating");
        Login(1);
        Assert.Equal("Dating", CurrentApp);
        Assert.True(Player.Find(Dating + "Password1").activeSelf);
        Assert.False(Player.Find(Dating + "Password1/PopupContainer/Remember").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void ProfileYouMayLikeAndOtherProfile() {
        WifiManager.Instance.Connected = true;
        // French is set so ages and genders show as "ans", "Homme" and "Femme".
        LocalizationManager.Instance.SwitchLanguage("Fr");
        Open("Dating");
        Login(0, "1408");
        // Account 0 shows its own profile, then the suggestions julie_rose and nina88, but not
        // account 1's name.
        AssertInOrder("<sam-thing>", "\"Sam-thing\"", "\"27 ans\"", "\"Homme\"", "\"Joueur, cuisinier du dimanche.\"",
            "<julie_rose>", "\"Julie_rose\"", "<nina88>", "\"Nina88\"", "Messages");
        Assert.DoesNotContain("Sam-thing-else", Player.Screen());
        ClickAt("<julie_rose>");
        Assert.Equal("DatingOtherProfile", CurrentApp);
        AssertInOrder("<julie_rose>", "\"Julie_rose\"", "\"29 ans\"", "\"Femme\"", "\"Danse, thé et romans policiers.\"");
        Player.Key(KeyCode.Escape);
        Assert.Equal("DatingProfile", CurrentApp);

        Player.Click("Phone/NavBar/Home");
        Open("Dating");
        Login(1, "1712");
        AssertInOrder("\"Sam-thing-else\"", "\"26 ans\"", "\"Femme\"", "YouMayLike", "\"Marco_polo\"", "Messages");
        Assert.DoesNotContain("\"Sam-thing\"", Player.Screen());
        Assert.DoesNotContain("Julie_rose", Player.Screen());
    }

    [Fact]
    public void PhilAnswersThePhotoAndTheConversationIsSaved() {
        OpenPhil();
        AssertInOrder("\"Hey you. New here?\"", "\"Yes, since yesterday.\"", "<IMG161220150922PM>",
            "\"That's me. Your turn: a photo!\"", "SendPhoto");
        SendPhoto("IMG121220150418PM");
        AssertInOrder("\"That's me. Your turn: a photo!\"", "<IMG121220150418PM>");
        // The send button stays hidden until Phil answers.
        Assert.DoesNotContain("SendPhoto", Player.Screen());
        // The reply and its notification arrive within the 8 s wait.
        Player.Wait(8);
        Confirm();
        Assert.Equal("DatingMessageFullApp", CurrentApp);
        AssertInOrder("<IMG121220150418PM>", "\"Nice... but I was hoping for a photo of you ;)\"", "SendPhoto");
        Player.Key(KeyCode.Escape);
        Assert.Equal("DatingMessages", CurrentApp);
        // The conversation list shows Phil's last message before the next contact.
        AssertInOrder("\"Phil_free\"", "\"Nice... but I was hoping for a photo of you ;)\"", "\"Marco_polo\"");

        Restart();
        // After the restart the remembered login and the saved thread, reply included, come back.
        OpenPhil(null);
        AssertInOrder("<IMG121220150418PM>", "\"Nice... but I was hoping for a photo of you ;)\"", "SendPhoto");
    }

    [Fact]
    public void AnswerComesAfterRestartAndLastPictureEndsWithPhotobooth() {
        OpenPhil();
        SendPhoto("IMG201220151130AM");
        // Restarting before the reply arrives must still deliver it, since Confirm runs right
        // after.
        Restart();
        Listen();
        Confirm();
        AssertInOrder("<IMG201220151130AM>", "\"And the girl next to you, do I know her?\"", "SendPhoto");
        SendPhoto("IMG191220150314PM");
        Player.Wait(8);
        Confirm();
        AssertInOrder("<IMG201220151130AM>", "<IMG191220150314PM>", "\"Er... that's your dog?! Well, I have to go. Bye.\"");
        Assert.DoesNotContain("SendPhoto", Player.Screen());
        // Only the photobooth key is expected since Listen cleared the list after the restart.
        Assert.Equal(new[] { "photobooth" }, unlocked);
    }
}

/*
 * Drives the phone through its contacts list, message threads and notification popups, and checks
 * what the screen shows with AssertInOrder from PhoneTest. Shown, Popups and Sound read three
 * things: the active children under a path, the number of open notification popups, and the name
 * of the clip on the sound manager's audio source. The conversation test expects the sent message
 * to be stamped 22/12/2015 10:00 AM, the same date and time the status bar shows at start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Contacts, messages and notifications.
public class MessagesTests : PhoneTest {
    const string Full = "Phone/Apps/MessagesFull/";

    /// <summary>
    /// Only children whose own activeSelf is true are counted, so inactive children under the path
    /// are left out.
    /// </summary>
    static List<Transform> Shown(string path) {
        return Player.Find(path).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
    }

    /// <summary>
    /// Popups are counted as active direct children of Phone named NotificationPopup, so 0 means no
    /// popup is showing.
    /// </summary>
    static int Popups() {
        return Shown("Phone").Count(t => t.name == "NotificationPopup");
    }

    /// <summary>
    /// This is the clip last set on the shared audio source, which shows which sound the previous
    /// action played.
    /// </summary>
    static string Sound() {
        return SoundManager.Instance.audioSource.clip.name;
    }

    [Fact]
    public void ContactsListedUnderLettersWithCountsAndPortraits() {
        Open("Contacts");
        AssertInOrder("Letter \"A\"", "<alicejeuxdesociete>", "\"Alice board games (5)\"", "Letter \"L\"", "\"Léa (2)\"",
            "Letter \"M\"", "\"Mum (2)\"", "Letter \"Y\"", "\"Yanis flatmate (3)\"");
        // The Léa entry shows (2) in the list, and the opened thread has exactly two active rows
        // under Content, which matches that count.
        Player.Click("4");
        Assert.Equal("MessagesFull", CurrentApp);
        Assert.Equal("LÉA", TextOf(Full + "Header/ContactName"));
        Assert.Equal(2, Shown(Full + "Content").Count);
    }

    [Fact]
    public void MessagesListConversationAndAliceAnswer() {
        Open("MessagesList");
        AssertInOrder("\"YANIS FLATMATE\"", "\"19/12/2015\"", "\"Rocky! 80 kilos of kindness.\"", "\"ALICE BOARD GAMES\"",
            "\"MUM\"", "<icon-answer>", "\"LÉA\"", "\"I'll make a fake profile to trap him. Co...\"", "<icon-answer>");
        Player.Click("4");
        Assert.Equal("MessagesFull", CurrentApp);
        string[] before = { "\"Prototype test tonight, 8pm! Got the dice?\"", "Date \"17/12/2015 - 06:10 PM\"",
            "<IMG171220150745PM>", "\"- 18/12/2015 -\"", "\"Great night! The board looks great.\"" };
        // Before sending, the unsent question comes after the stored history, and the answer must
        // not be on screen yet.
        AssertInOrder(before.Append("\"Do you know why Léa left the club?\"").ToArray());
        Assert.DoesNotContain("0001", Player.Screen());
        Assert.DoesNotContain("Because of Phil", Player.Screen());

        // Calling fails: the banner takes the error background and shows the credit message.
        Player.Click(Full + "Header/Call");
        Assert.Equal(NotificationManager.Instance.errorBackground, Player.Find("Phone/Banner").GetComponent<Image>().color);
        Assert.Equal("Not enough credit", TextOf("Phone/Banner/Text"));

        Player.Click("4");
        Assert.Equal("sendMessage", Sound());
        AssertInOrder("\"Do you know why Léa left the club?\"", "Date \"22/12/2015 - 10:00 AM\"");
        Assert.DoesNotContain("SendDraft", Player.Screen());
        // The reply's popup appears within 8 seconds of sending. Ok then plays popupValid, and 1.5
        // seconds later the thread is still open.
        Player.Wait(8f);
        Assert.Equal(1, Popups());
        Assert.Equal("popupMessage", Sound());
        Player.Click("Phone/NotificationPopup/PopupContainer/Ok");
        Assert.Equal("popupValid", Sound());
        Player.Wait(1.5f);
        Assert.Equal("MessagesFull", CurrentApp);
        // After the reply, the unchanged history is followed by a day separator for 22/12/2015,
        // the question, Alice's answer and its 10:00 AM stamp.
        AssertInOrder(before.Concat(new[] { "\"- 22/12/2015 -\"", "\"Do you know why Léa left the club?\"",
            "\"Because of Phil. It's all in the forum's private topic.\"", "Date \"22/12/2015 - 10:00 AM\"" }).ToArray());
        Player.Key(KeyCode.Escape);
        // Back in the list, Alice now comes before Yanis and shows a time instead of a date. Her
        // preview is cut to 40 characters plus "...", the same cut as Léa's preview.
        AssertInOrder("\"ALICE BOARD GAMES\"", "\"10:00 AM\"", "\"Because of Phil. It's all in the forum's...\"", "\"YANIS FLATMATE\"");
    }

    [Fact]
    public void BannerColoursAndSavedNotificationFiresAgainUntilOpened() {
        RectTransform banner = (RectTransform)Player.Find("Phone/Banner").transform;
        // A banner of kind "other" shown for 1 second uses the info text colour.
        NotificationManager.Instance.Banner("insufficient-credit", 1f, "other");
        Assert.Equal(NotificationManager.Instance.infoText, Player.Find("Phone/Banner/Text").GetComponent<Text>().color);
        // Half a second in, the banner sits at y -70. Half a second after its 1-second duration,
        // it is back at y 20.
        Player.Wait(0.5f);
        Assert.Equal(-70f, banner.anchoredPosition.y);
        Player.Wait(1f);
        Assert.Equal(20f, banner.anchoredPosition.y);

        // After a restart, only the password notification comes back; the Phil one, invoked with
        // false, does not. Each of the two restarts shows exactly one popup with the password
        // text, so showing the popup does not clear it.
        NotificationManager.Instance.InvokePersistentNotification("PhilNotification", 1f, false);
        NotificationManager.Instance.InvokePersistentNotification("NewPasswordReceivedNotification", 2f);
        Player.Frame();
        for (int i = 0; i < 2; i++) {
            Restart();
            Assert.Equal(1, Popups());
            Assert.Equal("New email: password", TextOf("Phone/NotificationPopup/PopupContainer/Content"));
            Assert.Equal("popupMessage", Sound());
        }
        // Confirming the popup opens Email. After that, a restart plus 3 seconds, longer than its
        // 2-second delay, shows no popup.
        Player.Click("Phone/NotificationPopup/PopupContainer/Ok");
        Player.Wait(1.5f);
        Assert.Equal("Email", CurrentApp);
        Restart();
        Player.Wait(3f);
        Assert.Equal(0, Popups());
    }
}

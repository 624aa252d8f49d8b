/*
 * Walks the web browser through going online via WifiManager, link history, the forum, the locked
 * topic's login with limited tries and an e-mailed password, and attachments that land in the
 * gallery or the music playlist. Buttons are reached either by path or by the [n] numbers that
 * Player.Screen prints, and Restart checks which of these results are saved. Achievement unlocks
 * are read from the shared log text.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Browser, forum, forum login, attachments, e-mail.
public class BrowserTests : PhoneTest {
    /// <summary>
    /// L sits under B, and Nav is the home button of the navigation bar.
    /// </summary>
    const string B = "Phone/Apps/Browser/", L = B + "ForumLogin/", Home = "http://www.accueil.fr/", Nav = "Phone/NavBar/Home";

    // Taps the i-th shown button of that name, as numbered on the screen.
    static void Tap(string name, int i) {
        // The pattern needs a space or line end after the name, so longer names do not match; a
        // dump of "[3] TopicEntry\n[5] TopicEntry\n" with i 1 clicks "5".
        MatchCollection m = Regex.Matches(Player.Screen(), @"\[(\d+)\] " + name + "[ \n]");
        Go(m[i].Groups[1].Value);
    }

    static void Go(string path) => Assert.True(Player.Click(path));

    /// <summary>
    /// Reads a Text found by a path relative to t rather than from the root.
    /// </summary>
    static string TextOf(Transform t, string path) => t.Find(path).GetComponent<Text>().text;

    static bool Shown(string page) => Player.Find(B + page).activeSelf;

    void Forum() {
        WifiManager.Instance.Connected = true;
        Open("Browser");
        Go(B + "Home/ForumLink");
    }

    /// <summary>
    /// Anchored y of the banner, used to check where it sits after a repeated download.
    /// </summary>
    static float BannerY() => ((RectTransform)Player.Find("Phone/Banner").transform).anchoredPosition.y;

    [Fact]
    public void BrowserGoesOnlineAndWalksItsHistory() {
        Open("Browser");
        Assert.True(Shown("Offline"));
        Assert.False(Shown("Home"));
        // Escape leaves the offline page so the app can be reopened after connecting.
        Player.Key(KeyCode.Escape);
        WifiManager.Instance.Connected = true;
        Open("Browser");
        Assert.False(Shown("Offline"));
        Assert.Equal(Home, TextOf(B + "AddressBar"));
        HomepageWebsite home = Player.Find(B + "Home").GetComponent<HomepageWebsite>();
        // The forum link starts in its unvisited color and turns to the visited color after one
        // visit, which Restart keeps.
        Assert.NotEqual(home.visitedColor, home.forumLink.color);
        Go(B + "Home/ForumLink");
        Assert.True(Shown("Forum"));
        Assert.Equal("http://www.repaire-des-joueurs.fr/", TextOf(B + "AddressBar"));
        Go(B + "Back");
        Assert.True(Shown("Home"));
        Assert.Equal(Home, TextOf(B + "AddressBar"));
        Assert.Equal(home.visitedColor, home.forumLink.color);
        Go(B + "Home/ForumLink");
        // Escape on the forum goes back to the home page inside the browser; a second Escape
        // closes the app.
        Player.Key(KeyCode.Escape);
        Assert.True(Shown("Home"));
        Assert.Equal("Browser", CurrentApp);
        Player.Key(KeyCode.Escape);
        Assert.Null(CurrentApp);
        Restart();
        Open("Browser");
        home = Player.Find(B + "Home").GetComponent<HomepageWebsite>();
        Assert.Equal(home.visitedColor, home.forumLink.color);
    }

    [Fact]
    public void ForumShowsTopicsAndPostsAndLogsReadingThemAll() {
        Forum();
        ForumWebsite forum = Player.Find(B + "Forum").GetComponent<ForumWebsite>();
        Transform topics = Player.Find(B + "Forum/Topics").transform;
        for (int i = 0; i < 4; i++) {
            Transform t = topics.GetChild(i);
            // Topic rows alternate the two block colors by index, and only the fourth row shows
            // the lock sprite with its icon hidden.
            Assert.Equal(forum.topicBlockColors[i % 2], t.GetComponent<Image>().color);
            Assert.Equal(i == 3, t.Find("Image").GetComponent<Image>().sprite == forum.lockIcon);
            Assert.Equal(i != 3, t.Find("Image/Icon").gameObject.activeSelf);
        }
        Tap("TopicEntry", 1);
        Assert.Equal("Your game nights", TextOf(B + "ForumTopic/TopicName"));
        ForumTopicWebsite page = Player.Find(B + "ForumTopic").GetComponent<ForumTopicWebsite>();
        Transform posts = Player.Find(B + "ForumTopic/Posts").transform;
        Transform first = posts.GetChild(0), second = posts.GetChild(1);
        Assert.Equal("[08/12/2015 - 05:00 PM]", TextOf(first, "DateTime"));
        Assert.Equal("Clem_zik", TextOf(first, "Image/Nickname"));
        Assert.Equal("clem_zik", first.Find("Image/Image").GetComponent<Image>().sprite.name);
        Assert.Equal("Who's coming to the club on Thursday?", TextOf(first, "Text"));
        // Posts alternate side and block colors, so the first post uses side color 0 and the
        // second block color 1.
        Assert.Equal(page.postSideColors[0], first.Find("Image").GetComponent<Image>().color);
        Assert.Equal(page.postBlockColors[1], second.Find("Background").GetComponent<Image>().color);
        Player.Key(KeyCode.Escape);
        Tap("TopicEntry", 0);
        Player.Key(KeyCode.Escape);
        Tap("TopicEntry", 2);
        // Topics 1, 0 and 2 were read before the restart; reading the fourth afterwards must
        // complete the set.
        Restart();
        Open("Browser");
        Go(B + "Home/ForumLink");
        Tap("TopicEntry", 3);
        Assert.True(Shown("ForumLogin"));
        Assert.DoesNotContain("avidreading", log.ToString());
        // Marks the login page as connected directly, so the locked topic opens without a
        // password.
        Player.Find(B + "Forum").GetComponent<ForumWebsite>().loginPage.connected = true;
        Go(B + "Back");
        Tap("TopicEntry", 3);
        Assert.Contains("Achievement avidreading was unlocked!", log.ToString());
    }

    // Answers the secret question, opens the e-mail that the popup announces, returns to the login page and gives the password of the newest e-mail.
    string NewPassword() {
        // 1961 is the right answer; the 4 s wait lets the password mail and its notification
        // arrive.
        Type(L + "SecretInput", "1961", L + "SecretButton");
        Assert.True(Player.Find(L + "SecretSentMessage").activeSelf);
        Player.Wait(4);
        AssertInOrder("NotificationPopup", "\"New email: password\"");
        Tap("Ok", 0);
        Player.Wait(1.2f);
        Assert.Equal("Email", CurrentApp);
        Transform conversation = Player.Find("Phone/Apps/Email/Conversation").transform;
        // The newest mail is the last child of the conversation.
        Transform newest = conversation.GetChild(conversation.childCount - 1);
        Assert.Equal("New password", TextOf(newest, "Subject"));
        string text = TextOf(newest, "Text");
        Assert.Matches(@"^Your new password: \d{6}$", text);
        Go(Nav);
        Open("Browser");
        Assert.True(Shown("ForumLogin"));
        // The last six characters are the digits the pattern above requires.
        return text.Substring(text.Length - 6);
    }

    [Fact]
    public void SecretAnswerMailsANewPasswordThatOpensThePrivateTopic() {
        Forum();
        Tap("TopicEntry", 3);
        Go(L + "LoginButton");
        // Tapping login with nothing typed shows no message and uses no try.
        Assert.False(Player.Find(L + "LoginMessage").activeSelf);
        Type(L + "LoginInput", "1", L + "LoginButton");
        // Three tries in all: one wrong password leaves 2, and the third brings up the secret
        // question.
        Assert.Equal("Wrong password. 2 tries left", TextOf(L + "LoginMessage"));
        Type(L + "LoginInput", "2", L + "LoginButton");
        Type(L + "LoginInput", "3", L + "LoginButton");
        Assert.True(Player.Find(L + "SecretQuestion").activeSelf);
        Type(L + "SecretInput", "1962", L + "SecretButton");
        Assert.Equal("Wrong answer", TextOf(L + "SecretMessage"));
        NewPassword();
        // After the first mailed password, three more wrong tries reach the question again, and
        // only the second new password is then used to log in.
        Type(L + "LoginInput", "1", L + "LoginButton");
        Type(L + "LoginInput", "2", L + "LoginButton");
        Type(L + "LoginInput", "3", L + "LoginButton");
        Type(L + "LoginInput", NewPassword(), L + "LoginButton");
        Assert.True(Shown("Forum"));
        Restart();
        // After the restart the private topic opens without logging in again.
        Forum();
        Tap("TopicEntry", 3);
        Assert.Equal("Moderation: reports", TextOf(B + "ForumTopic/TopicName"));
        Assert.Contains("Achievement vip was unlocked!", log.ToString());
    }

    [Fact]
    public void ForumPictureDownloadsOnceToTheGallery() {
        Forum();
        Tap("TopicEntry", 1);
        Tap("Attachment", 0);
        Assert.Equal("attachment", SoundManager.Instance.audioSource.clip.name);
        Assert.Equal("Picture downloaded", TextOf("Phone/Banner/Text"));
        Player.Wait(3);
        // The second tap of the same attachment is expected not to download it again.
        Tap("Attachment", 0);
        Player.Wait(0.3f);
        Assert.Equal(20f, BannerY());
        Go(Nav);
        Open("Gallery");
        // The forum picture shows under the 22/12/2015 header, followed by its grid, entry and
        // thumbnail lines.
        Assert.Matches(@"- 22/12/2015 -""\n\s+GalleryGrid\n.*GalleryEntry\n.*\n\s+Thumbnail <IMG081220150615PM-thumb>", Player.Screen());
    }

    [Fact]
    public void EmailListsNewestFirstAndItsSongDownloadsToThePlaylist() {
        Open("Email");
        // The mails are listed newest first, and the password mail is absent until it is sent.
        Assert.Matches(@"Subject ""Music for the game""[^$]*Subject ""About Phil""[^$]*Subject ""Welcome to HeartBeep""", Player.Screen());
        Assert.DoesNotContain("New password", Player.Screen());
        Tap("SubjectEntry", 0);
        const string E = "Phone/Apps/Email/Conversation/EmailEntry/";
        Assert.Equal("Clément (club)", TextOf(E + "Contact"));
        Assert.Equal("Music for the game", TextOf(E + "Subject"));
        Assert.Equal("18/12/2015 - 02:00 PM", TextOf(E + "Date"));
        Assert.Equal("The theme for your game!", TextOf(E + "Text"));
        Assert.Equal("Download song11", TextOf(E + "Attachment/Label"));
        Tap("Attachment", 0);
        Player.Key(KeyCode.Escape);
        Player.Key(KeyCode.Escape);
        Open("Music");
        Assert.True(Player.Find("Phone/Apps/Music/Playlist/song11").activeSelf);
        Assert.False(Player.Find("Phone/Apps/Music/Playlist/song12").activeSelf);
        // Runs the intent directly; after Restart the newest mail reads the English text with the
        // given code, so the mail it adds is saved.
        new LostPhone.EmailOpenIntent("Nouveau mot de passe", "123456").Execute();
        Restart();
        Open("Email");
        Tap("SubjectEntry", 0);
        Assert.Equal("Your new password: 123456", TextOf(E + "Text"));
    }

    // Tries left are saved: after a restart the count goes on.
    [Fact]
    public void TriesLeftAreSavedAndCountOnAfterARestart() {
        Forum();
        Tap("TopicEntry", 3);
        Type(L + "LoginInput", "1", L + "LoginButton");
        Restart();
        Forum();
        Tap("TopicEntry", 3);
        Type(L + "LoginInput", "2", L + "LoginButton");
        // One wrong try before the restart and one after leave 3 - 2 = 1.
        Assert.Equal("Wrong password. 1 try left", TextOf(L + "LoginMessage"));
    }
}

// The start, continued: every app of the phone, its children and its prefabs.
using System;
using System.Collections.Generic;
using LostPhone;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static partial class PhoneScene {
    /// <summary>
    /// Each row is an id, a title, an artist, a clip length in seconds and whether the song is an
    /// attachment; only the last two rows are attachments. Each id also names the clip and the
    /// "cover-" sprite built in Music.
    /// </summary>
    static readonly (string id, string title, string artist, float length, bool attachment)[] Songs = {
        ("song01", "Dés en l'air", "Les Pions", 184f, false), ("song02", "Night Shift", "Mira Vale", 203f, false),
        ("song03", "Café noir", "Trio Lumen", 156f, false), ("song04", "Paper Planes", "The Meeples", 221f, false),
        ("song05", "Rivebourg", "Sacha K", 198f, false), ("song06", "Slow Motion", "Neon Bay", 242f, false),
        ("song07", "Petit matin", "Louise & Co", 171f, false), ("song08", "Gravity", "Oceanic", 209f, false),
        ("song09", "Les Toits", "Bruno Ray", 187f, false), ("song10", "Hiver", "Clairval", 233f, false),
        ("song11", "Thème du jeu", "Clément", 95f, true), ("song12", "Démo 2", "Clément", 78f, true),
    };
    /// <summary>
    /// Pairs of locale code and display name, in the order of
    /// LocalizationManager.supportedLanguages; the 12 entries give 6 radios.
    /// </summary>
    static readonly string[] Languages = { "Fr", "Français", "En", "English", "Es", "Español", "Pt", "Português", "De", "Deutsch", "It", "Italiano" };

    /// <summary>
    /// These are set while Apps runs and read by Build afterwards to wire the managers and
    /// notifications.
    /// </summary>
    static MessagesFullApp messagesFull;
    static DatingMessageFullApp datingFull;
    static ForumLoginWebsite forumLogin;
    static GalleryApp gallery;
    static MusicPlayerApp music;
    static RadioGroup languages;
    static Button restartButton;

    /// <summary>
    /// Builds every app in turn; the call order becomes the order of FakeOS.apps and of the screens
    /// under appsRoot.
    /// </summary>
    static void Apps() {
        // The unlock code comes from CalculatorCode.
        Calculator c = NewApp<Calculator>("calculator", "calculator-title");
        c.password = CalculatorCode;
        c.display = Txt("Display", c.transform, "0");
        c.numberButtons = new Button[10];
        // numberButtons[i] carries the digit i, as in the keyboard.
        for (int i = 0; i < 10; i++) c.numberButtons[i] = BtnText("Key" + i, c.transform, i.ToString(), null);
        c.addButton = BtnText("KeyAdd", c.transform, "+", null);
        c.subButton = BtnText("KeySub", c.transform, "-", null);
        c.mulButton = BtnText("KeyMul", c.transform, "x", null);
        c.divButton = BtnText("KeyDiv", c.transform, "/", null);
        c.eqButton = BtnText("KeyEq", c.transform, "=", null);
        c.clearButton = BtnText("KeyClear", c.transform, "C", null);

        // An app with no component of its own; its only content besides its title is a second
        // launcher for dating.
        GameObject folder = NewApp("calculatorfolder", "app-name-calculatorfolder");
        Icon(folder.transform, "dating");

        CalendarApp calendar = NewApp<CalendarApp>("calendar", "app-name-calendar");
        Transform content = Go("Content", calendar.transform).transform;
        calendar.appContent = content;
        // Two years, each with one year separator and one month block.
        calendar.yearSeparators = new Transform[2];
        calendar.monthSeparators = new Transform[2];
        for (int y = 0; y < 2; y++) {
            calendar.yearSeparators[y] = Go("Year" + (2015 + y), content).transform;
            Txt("Text", calendar.yearSeparators[y]);
            Transform month = calendar.monthSeparators[y] = Go("Month" + (2015 + y), content).transform;
            Txt("MonthName", month);
            // 42 cells cover six rows of seven days, which is enough for any month whatever
            // weekday it starts on.
            for (int d = 0; d < 42; d++) Day("CalendarEntry" + d, month);
        }
        // A separate cell template under prefabs for the calendar to copy.
        calendar.calendarEntryPrefab = Day("CalendarEntry", prefabs).gameObject;
        calendar.detailsTimePrefab = Prefab("DetailsTime");
        Txt("Time", calendar.detailsTimePrefab.transform);
        calendar.detailsTextPrefab = Txt("DetailsText", prefabs).gameObject;
        // The out parameter returns the PopupContainer, which holds the date text; the close
        // button sits on the popup itself.
        calendar.detailsPopup = Popup("Details", calendar.transform, out Transform box);
        Txt("CalendarPopupDate", box);
        BtnText("Close", calendar.detailsPopup, "X", calendar.CloseDetails);

        // Contact portraits are named by sanitising column 2 of messages.csv, deduplicated in row
        // order.
        List<string> portraits = Column("messages.csv", 2, SanitizedName);
        ContactsApp contacts = NewApp<ContactsApp>("contacts", "app-name-contacts");
        contacts.appContent = contacts.transform;
        // Contacts and the messages list each get their own sprite array, built from the same
        // names in the same order.
        contacts.portraits = Sprites(portraits, 128, 128);
        GameObject entry = contacts.contactEntryPrefab = Prefab("ContactEntry");
        entry.AddComponent<Button>();
        Img("Portrait", entry.transform);
        Txt("Name", entry.transform);
        // Two templates: a button entry with a portrait and a name, and a separator with one
        // letter text.
        contacts.contactSeparatorPrefab = Prefab("ContactSeparator");
        Txt("Letter", contacts.contactSeparatorPrefab.transform);

        MessagesListApp list = NewApp<MessagesListApp>("messageslist", "app-name-messageslist");
        list.appContent = list.transform;
        list.portraits = Sprites(portraits, 128, 128);
        list.conversationBlockPrefab = ConversationBlock();

        messagesFull = NewApp<MessagesFullApp>("messagesfull");
        Transform header = Go("Header", messagesFull.transform).transform;
        messagesFull.contactPortrait = Img("Portrait", header);
        messagesFull.contactName = Txt("ContactName", header);
        IconButton("Call", header, "icon-call", messagesFull.Call);
        messagesFull.appContent = Go("Content", messagesFull.transform).transform;
        // The prefab copies come from prefabs; two named blocks and two separators are placed
        // directly in the content.
        messagesFull.messageBlockPrefab = MessageBlock("MessageBlock", prefabs);
        messagesFull.messagesDateSeparatorPrefab = DateSeparator("MessagesDateSeparator", prefabs);
        for (int i = 1; i <= 2; i++) {
            MessageBlock("MessageBlock" + i, messagesFull.appContent);
            DateSeparator("MessagesDateSeparator" + i, messagesFull.appContent);
        }
        // Both list screens open conversations in the same MessagesFullApp.
        contacts.messagesApp = messagesFull;
        list.messagesApp = messagesFull;

        // Dating and Browser fill datingFull and forumLogin, which Build reads for the persistent
        // notifications.
        Dating();
        Browser();

        gallery = NewApp<GalleryApp>("gallery", "app-name-gallery");
        gallery.appContent = Go("Content", gallery.transform).transform;
        gallery.separatorPrefab = Prefab("GallerySeparator");
        Txt("Text", gallery.separatorPrefab.transform);
        gallery.gridPrefab = Prefab("GalleryGrid");
        GameObject pic = gallery.galleryEntryPrefab = Prefab("GalleryEntry");
        pic.AddComponent<Button>();
        GalleryEntry galleryEntry = pic.AddComponent<GalleryEntry>();
        galleryEntry.border = Img("Border", pic.transform);
        galleryEntry.thumbnail = Img("Thumbnail", pic.transform);
        galleryEntry.aspectRatioFitter = galleryEntry.thumbnail.gameObject.AddComponent<AspectRatioFitter>();
        galleryEntry.readColor = Col(0xBDBDBD);
        galleryEntry.unreadColor = Col(0xFFB300);
        List<GalleryApp.GalleryPicture> pictures = new List<GalleryApp.GalleryPicture>();
        // Uses column 0 of gallery.csv with a trailing ".jpg" removed: "beach.jpg" becomes
        // "beach", which names the full sprite and "beach-thumb".
        foreach (string id in Column("gallery.csv", 0, s => s.EndsWith(".jpg") ? s.Substring(0, s.Length - 4) : s)) {
            // pictures.Count is the index of the picture being added, so indices 2, 5, 8 and so on
            // are portrait (thumbnail 90×160, full 1080×1920), and all others are landscape.
            bool tall = pictures.Count % 3 == 2;
            pictures.Add(new GalleryApp.GalleryPicture {
                thumbnail = Spr(id + "-thumb", tall ? 90 : 160, tall ? 160 : 90), full = Spr(id, tall ? 1080 : 1920, tall ? 1920 : 1080) });
        }
        gallery.pictures = pictures.ToArray();

        GalleryPictureApp picture = NewApp<GalleryPictureApp>("gallerypicture");
        // Prev, Picture and Next are the pages for the horizontal snap scroller on the same
        // object.
        picture.gameObject.AddComponent<HorizontalScrollSnap>();
        Transform pages = Go("Pages", picture.transform).transform;
        picture.prevPicture = Img("Prev", pages);
        picture.picture = Img("Picture", pages);
        picture.nextPicture = Img("Next", pages);
        picture.nameText = Txt("Name", picture.transform);
        picture.dateText = Txt("Date", picture.transform);
        picture.downloadText = Txt("Download", picture.transform);
        gallery.galleryPictureApp = picture;

        Music();
        Settings();
        Weather();
        Email();
    }

    static void Dating() {
        // Profile names come from column 1 of dating_profiles.csv in row order; at least two are
        // needed for the account buttons.
        List<string> profiles = Column("dating_profiles.csv", 1, s => s);
        DatingApp dating = NewApp<DatingApp>("dating", "app-name-dating");
        Img("Logo", dating.transform, "logo-dating");
        for (int i = 0; i < 2; i++) {
            // A fresh copy is made on each pass, because a lambda capturing i itself would see its
            // final value of 2 on every button.
            int account = i;
            BtnText("Account" + i, dating.transform, profiles[i], () => dating.TryLogin(account));
        }
        // Popup order matches account order, and both popups let the password be remembered.
        dating.passwordPopups = new[] {
            PasswordPopup("Password0", dating.transform, DatingPasswords[0], true),
            PasswordPopup("Password1", dating.transform, DatingPasswords[1], true) };
        // One avatar per profile and per contact of each of the two accounts, as DatingApp hands them out.
        List<string> avatars = Column("dating_profiles.csv", 1, s => s.ToLower());
        // Each Column call deduplicates only its own file, so a name found in two files appears
        // twice. The list keeps the profiles first, then file 0, then file 1.
        avatars.AddRange(Column("dating_messages_0.csv", 1, s => s.ToLower()));
        avatars.AddRange(Column("dating_messages_1.csv", 1, s => s.ToLower()));
        dating.portraits = Sprites(avatars, 256, 256);

        // One entry prefab serves both profile screens' suggestion lists.
        GameObject like = Prefab("YouMayLikeEntry");
        like.AddComponent<Button>();
        Img("Avatar", like.transform);
        Txt("Name", like.transform);
        DatingProfileApp profile = Profile<DatingProfileApp>("datingprofile", like);
        // The Messages button is added to the own-profile screen here.
        Btn("Messages", profile.transform, "dating-messages", profile.OpenMessagesList);
        DatingOtherProfileApp other = Profile<DatingOtherProfileApp>("datingotherprofile", like);
        dating.profileApp = profile;
        profile.otherProfileApp = other;

        DatingMessagesList messages = NewApp<DatingMessagesList>("datingmessages");
        messages.appContent = messages.transform;
        Img("Logo", messages.transform, "logo-dating");
        Key("Title", messages.transform, "app-name-datingmessages");
        GameObject block = messages.conversationBlockPrefab = Prefab("LovbirdsConversationBlock");
        block.AddComponent<Button>();
        // The conversation row gets a LovbirdsConversationBlock, which fills the avatar, name,
        // last message and date.
        LovbirdsConversationBlock conversation = block.AddComponent<LovbirdsConversationBlock>();
        conversation.avatar = Img("Avatar", block.transform);
        conversation.contactName = Txt("ContactName", block.transform);
        conversation.lastMessage = Txt("LastMessage", block.transform);
        conversation.date = Txt("Date", block.transform);
        // Both profile screens show their conversations in the same list.
        profile.messagesList = messages;
        other.messagesList = messages;

        datingFull = NewApp<DatingMessageFullApp>("datingmessagefull");
        datingFull.appContent = datingFull.transform;
        Img("Logo", datingFull.transform, "logo-dating");
        datingFull.contactAvatar = Img("Avatar", Go("AvatarContainer", datingFull.transform).transform);
        datingFull.contactName = Txt("ContactName", datingFull.transform);
        // The dating message template is built under prefabs with its background Image as the
        // root, so the block recolours that root.
        Image bg = Img("LovbirdsMessageBlock", prefabs);
        LovbirdsMessageBlock message = bg.gameObject.AddComponent<LovbirdsMessageBlock>();
        message.background = bg;
        message.content = Txt("Content", bg.transform);
        message.attachment = Img("Attachment", bg.transform);
        message.date = Txt("Date", bg.transform);
        // The SendPhoto button is wired in LovbirdsMessageBlock.Show, so it is built here with no
        // action.
        message.sendPhotoButton = Btn("SendPhoto", bg.transform, "dating-send-photo", null).gameObject;
        message.sentColor = Col(0xF8BBD0);
        message.receivedColor = Col(0xEEEEEE);
        message.draftColor = Col(0xFFF9C4);
        datingFull.lovbirdsMessageBlockPrefab = bg.gameObject;
        // The conversation list opens each conversation in datingFull.
        messages.datingMessageFullApp = datingFull;
    }

    /// <summary>
    /// The shared layout of both profile screens; T is DatingProfileApp or a type deriving from it.
    /// </summary>
    static T Profile<T>(string app, GameObject youMayLike) where T : DatingProfileApp {
        T p = NewApp<T>(app);
        Img("Logo", p.transform, "logo-dating");
        p.avatar = Img("Avatar", p.transform);
        p.nickname = Txt("Nickname", p.transform);
        p.age = Txt("Age", p.transform);
        p.gender = Txt("Gender", p.transform);
        p.description = Txt("Description", p.transform);
        // The suggestions title shows only when T is exactly DatingProfileApp and not a subclass;
        // the suggestions container is still created for both.
        Key("YouMayLikeTitle", p.transform, "dating-you-may-like").gameObject.SetActive(typeof(T) == typeof(DatingProfileApp));
        p.youMayLikeContent = Go("YouMayLike", p.transform).transform;
        p.youMayLikePrefab = youMayLike;
        return p;
    }

    static void Browser() {
        const string forumUrl = "http://www.repaire-des-joueurs.fr/";
        BrowserApp browser = NewApp<BrowserApp>("browser");
        ScrollRect scroll = browser.gameObject.AddComponent<ScrollRect>();
        Transform t = browser.transform;
        BtnText("Back", t, "<", browser.BackHistoryHandler);
        browser.addressBar = Txt("AddressBar", t);
        Text offline = Key("Offline", t, "browser-offline");
        // The offline notice carries the same "Website" tag as the site pages.
        offline.gameObject.tag = "Website";
        browser.offlineTransform = (RectTransform)offline.transform;
        // The scroll view starts with the offline notice as its content.
        scroll.content = browser.offlineTransform;

        HomepageWebsite home = Site<HomepageWebsite>("Home", t);
        Key("Title", home.transform, "app-name-browser");
        // forumLink is the button's Label Text, so its colour can change to the visited colour;
        // the button opens the site named "forum".
        home.forumLink = Label(Btn("ForumLink", home.transform, "forum-name", () => browser.OpenWebsite("forum")));
        home.forumLink.color = Col(0x1565C0);
        home.visitedColor = Col(0x6A1B9A);

        ForumWebsite forum = Site<ForumWebsite>("Forum", t);
        Key("Title", forum.transform, "forum-name");
        forum.topicsContainer = Go("Topics", forum.transform).transform;
        GameObject topicEntry = forum.topicEntryPrefab = Img("TopicEntry", prefabs).gameObject;
        topicEntry.AddComponent<Button>();
        Txt("Name", topicEntry.transform);
        Txt("Text", topicEntry.transform);
        Img("Icon", Img("Image", topicEntry.transform).transform, "icon-topic");
        forum.topicIconColors = new[] { Col(0xFFFFFF), Col(0xFFF3E0) };
        forum.topicIconBackgroundColors = new[] { Col(0xFB8C00), Col(0x6D4C41) };
        forum.topicBlockColors = new[] { Col(0xFAFAFA), Col(0xEFEBE9) };
        forum.lockIcon = Spr("icon-lock", 32, 32);

        forumLogin = Site<ForumLoginWebsite>("ForumLogin", t);
        Transform l = forumLogin.transform;
        Text loginTitle = Key("LoginTitle", l, "forum-login-title");
        // The login field masks its value and takes up to 6 characters; the secret answer field
        // below is shown plainly and takes up to 4.
        forumLogin.loginInput = Field("LoginInput", l, true, 6);
        Button loginButton = Btn("LoginButton", l, "popup-ok", forumLogin.CheckLogin);
        forumLogin.loginMessage = Txt("LoginMessage", l).gameObject;
        Text question = Key("SecretQuestion", l, "forum-secret-question");
        forumLogin.secretInput = Field("SecretInput", l, false, 4);
        Button secretButton = Btn("SecretButton", l, "popup-ok", forumLogin.CheckSecret);
        forumLogin.secretMessage = Key("SecretMessage", l, "forum-secret-wrong").gameObject;
        forumLogin.secretSentMessage = Key("SecretSentMessage", l, "forum-password-sent").gameObject;
        // The two groups let the login page swap from the login step to the secret question; the
        // question group and all the messages start hidden.
        forumLogin.loginObjects = new[] { loginTitle.gameObject, forumLogin.loginInput.gameObject, loginButton.gameObject };
        forumLogin.secretObjects = new[] { question.gameObject, forumLogin.secretInput.gameObject, secretButton.gameObject };
        foreach (GameObject g in forumLogin.secretObjects) g.SetActive(false);
        forumLogin.loginMessage.SetActive(false);
        forumLogin.secretMessage.SetActive(false);
        forumLogin.secretSentMessage.SetActive(false);

        ForumTopicWebsite topic = Site<ForumTopicWebsite>("ForumTopic", t);
        topic.topicNameText = Txt("TopicName", topic.transform);
        topic.postsContainer = Go("Posts", topic.transform).transform;
        topic.poolContainer = Go("Pool", topic.transform).transform;
        // Two ready post entries sit in the pool alongside the prefab copy.
        for (int i = 1; i <= 2; i++) PostEntry("PostEntry" + i, topic.poolContainer);
        topic.postEntryPrefab = PostEntry("PostEntry", prefabs);
        topic.postSideColors = new[] { Col(0xFFCC80), Col(0xBCAAA4) };
        topic.postBlockColors = new[] { Col(0xFFF8E1), Col(0xEFEBE9) };
        List<string> avatars = new List<string>();
        // Column already drops exact duplicates; this pass also merges case variants and stores
        // them in lower case, so "X" and "x" give one avatar, "x".
        foreach (string u in Column("forum_posts.csv", 1, s => s)) {
            if (!avatars.Exists(a => a.ToLower() == u.ToLower())) avatars.Add(u.ToLower());
        }
        topic.avatars = Sprites(avatars, 64, 64);
        forum.topicPage = topic;
        forum.loginPage = forumLogin;

        // The forum and topic pages share one address, and the login page's address extends it.
        browser.hardcodedWebsiteList = new[] { Website("home", "http://www.accueil.fr/", home), Website("forum", forumUrl, forum),
            Website("forumlogin", forumUrl + "connexion", forumLogin), Website("forumtopic", forumUrl, topic) };
    }

    static BrowserApp.Website Website(string name, string url, Component page) {
        return new BrowserApp.Website { name = name, url = url, transform = page.transform };
    }

    /// <summary>
    /// Every site page starts inactive and tagged "Website".
    /// </summary>
    static T Site<T>(string name, Transform browser) where T : Component {
        GameObject g = Go(name, browser, false);
        g.tag = "Website";
        return g.AddComponent<T>();
    }

    static void Music() {
        music = NewApp<MusicPlayerApp>("music", "app-name-music");
        Transform t = music.transform;
        music.audioSource = music.gameObject.AddComponent<AudioSource>();
        music.progressBarRefreshRate = .5f;
        music.coverImage = Img("Cover", t);
        music.titleText = Txt("Title", t);
        music.artistText = Txt("Artist", t);
        music.progressBar = Comp<SeekableProgressBar>("Progress", t);
        music.currentTimeText = Txt("CurrentTime", t);
        music.totalTimeText = Txt("TotalTime", t);
        music.prevButton = IconButton("Prev", t, "icon-prev", null);
        // Toggle buttons take the default sprite first and the alternate sprite second, for
        // example pause and then play.
        music.playPauseButton = ToggleBtn("PlayPause", t, "icon-pause", "icon-play");
        music.nextButton = IconButton("Next", t, "icon-next", null);
        music.shuffleButton = ToggleBtn("Shuffle", t, "icon-shuffle-off", "icon-shuffle-on");
        music.volumeButton = ToggleBtn("Volume", t, "icon-volume", "icon-volume-open");
        music.playlistContent = Go("Playlist", t).transform;
        Image row = Img("PlaylistEntry", prefabs);
        row.gameObject.AddComponent<Button>();
        PlaylistEntry e = row.gameObject.AddComponent<PlaylistEntry>();
        e.background = row;
        e.coverImage = Img("Cover", row.transform);
        e.titleText = Txt("Title", row.transform);
        e.artistText = Txt("Artist", row.transform);
        e.defaultColor = Col(0xFAFAFA);
        e.selectedColor = Col(0xF8BBD0);
        music.playlistEntryPrefab = row.gameObject;
        // The volume slider and its close button go in the popup's container.
        music.volumePopup = Popup("VolumePopup", t, out Transform box);
        music.volumeSlider = Comp<SeekableProgressBar>("VolumeSlider", box);
        BtnText("Close", box, "X", music.CloseVolumePopup);
        List<MusicPlayerApp.Song> songs = new List<MusicPlayerApp.Song>();
        foreach (var s in Songs) {
            // Each song's clip, cover sprite and identifier all derive from its id.
            songs.Add(new MusicPlayerApp.Song { identifier = s.id, title = s.title, artist = s.artist,
                audioClip = Clip(s.id, s.length), cover = Spr("cover-" + s.id, 300, 300), attachment = s.attachment });
        }
        music.playlist = songs.ToArray();
    }

    static void Settings() {
        NetworkSettingsApp settings = NewApp<NetworkSettingsApp>("settings", "app-name-settings");
        Transform t = settings.transform;
        Key("NetworkTitle", t, "settings-network");
        // The network row opens the Wi-Fi password popup, and the other row calls
        // NotInRangeWarning.
        Button network = Btn("Network", t, null, settings.OpenWifiPasswordPopup);
        settings.connectedIcon = Img("Icon", network.transform, "wifi-signal", 32, 32);
        Key("Name", network.transform, "network-name");
        settings.connectedText = Key("Status", network.transform, "network-not-connected").GetComponent<InterfaceText>();
        settings.connectedColor = Col(0x43A047);
        Button other = Btn("OtherNetwork", t, null, settings.NotInRangeWarning);
        Img("Icon", other.transform, "wifi-signal-weak", 32, 32);
        Key("Name", other.transform, "network-other-name");
        Key("LanguageTitle", t, "settings-language");
        languages = Comp<RadioGroup>("Languages", t);
        languages.defaultColor = Col(0xBDBDBD);
        languages.selectedColor = Col(0x43A047);
        // Languages.Length / 2 gives 6 radios; radio i takes code Languages[2i] as its name and
        // button name, and Languages[2i+1] as its label.
        languages.radios = new RadioGroup.Radio[Languages.Length / 2];
        for (int i = 0; i < languages.radios.Length; i++) {
            Button b = BtnText(Languages[2 * i], languages.transform, Languages[2 * i + 1], null);
            // Radio names are locale codes, the same kind of value that LocalizationManager.Start
            // passes to Init.
            languages.radios[i] = new RadioGroup.Radio { name = Languages[2 * i], button = b, tick = Img("Tick", b.transform, "radio-tick", 24, 24) };
        }
        restartButton = Btn("Restart", t, "settings-restart", null);
        // Erase asks for confirmation first, with an EraseDataIntent carried by the confirm popup.
        Btn("Erase", t, "settings-erase", () => NotificationManager.Instance.Confirm(new EraseDataIntent(), "erase-data-confirm"));
        // The Wi-Fi popup is built with remember off, unlike the dating popups.
        settings.popup = PasswordPopup("WifiPassword", t, WifiPassword, false);
    }

    static void Weather() {
        WeatherApp weather = NewApp<WeatherApp>("weather", "app-name-weather");
        Transform t = weather.transform;
        weather.scrollRect = weather.gameObject.AddComponent<ScrollRect>();
        Transform main = Go("Main", t).transform;
        weather.defaultTransform = (RectTransform)main;
        weather.scrollRect.content = weather.defaultTransform;
        weather.mainBackground = Img("Background", main);
        weather.mainName = Txt("Name", main);
        weather.mainZip = Txt("Zip", main);
        weather.mainTemperature = Txt("Temperature", main);
        weather.mainCelsius = Txt("Celsius", main, "°C").gameObject;
        weather.mainDescription = Txt("Description", main);
        weather.offlineWarning = Key("OfflineWarning", main, "weather-offline");
        // The other-cities panel holds its own toggle button.
        weather.otherCitiesTransform = (RectTransform)Go("OtherCities", t).transform;
        Btn("ToggleOther", weather.otherCitiesTransform, "weather-other-cities", weather.ToggleOther);
        weather.mainOffline = Spr("weather-main-offline", 720, 480);
        weather.mainConnected = Spr("weather-main", 720, 480);
        // Four background sprites, in the order offline, sunny, rain, cloudy.
        weather.backgrounds = new[] { Spr("weather-offline", 720, 160), Spr("weather-sunny", 720, 160), Spr("weather-rain", 720, 160), Spr("weather-cloudy", 720, 160) };
        GameObject entry = weather.weatherEntryPrefab = Prefab("WeatherEntry");
        Img("Background", entry.transform);
        Transform info = Go("Info", entry.transform).transform;
        Txt("Name", info);
        Txt("Zip", info);
        Txt("Temperature", entry.transform);
        Txt("Celsius", entry.transform, "°C");
        Txt("Description", entry.transform);
    }

    static void Email() {
        EmailApp email = NewApp<EmailApp>("email", "app-name-email");
        email.listContent = Go("List", email.transform).transform;
        email.conversationContent = Go("Conversation", email.transform).transform;
        // Child names must match EmailApp's Find calls: Subject and Date here, and Contact,
        // Subject, Date, Text and Attachment on the mail entry.
        GameObject subject = email.subjectEntryPrefab = Prefab("SubjectEntry");
        subject.AddComponent<Button>();
        Txt("Subject", subject.transform);
        Txt("Date", subject.transform);
        GameObject mail = email.emailEntryPrefab = Prefab("EmailEntry");
        Txt("Contact", mail.transform);
        Txt("Subject", mail.transform);
        Txt("Date", mail.transform);
        Txt("Text", mail.transform);
        // The Attachment button's own Label Text is where EmailApp writes the download line.
        BtnText("Attachment", mail.transform, string.Empty, null);
    }

    // ---- app shapes ----
    static GameObject NewApp(string app, string title = null) {
        // Names the object after the app's AppList entry and registers it in apps, which becomes
        // FakeOS.apps; a title adds an AppTitle text.
        GameObject g = Go(Array.Find(AppList, a => a.app == app).obj, appsRoot);
        apps.Add(new FakeOS.App { name = app, transform = g.transform });
        if (title != null) Key("AppTitle", g.transform, title);
        return g;
    }

    static T NewApp<T>(string app, string title = null) where T : Component {
        // Calls NewApp without the title so that the AppTitle text is added only once, after the
        // component.
        T c = NewApp(app).AddComponent<T>();
        if (title != null) Key("AppTitle", c.transform, title);
        return c;
    }

    static Button Icon(Transform parent, string app) {
        // The button is named after the AppList object plus "Icon" and labelled with "app-name-"
        // and the app name; it opens the app with a 1-second slide.
        Button icon = Btn(Array.Find(AppList, a => a.app == app).obj + "Icon", parent, "app-name-" + app, () => FakeOS.Instance.LoadApp(app, 1f));
        icon.gameObject.AddComponent<Image>().sprite = Spr("icon-" + app, 96, 96);
        return icon;
    }

    static Button IconButton(string name, Transform parent, string sprite, UnityEngine.Events.UnityAction action) {
        Button b = Btn(name, parent, null, action);
        b.gameObject.AddComponent<Image>().sprite = Spr(sprite, 48, 48);
        return b;
    }

    static ToggleButton ToggleBtn(string name, Transform parent, string defaultSprite, string alternateSprite) {
        GameObject g = Go(name, parent);
        // The default sprite is read back from the Image, so both fields hold the same Sprite
        // object.
        g.AddComponent<Image>().sprite = Spr(defaultSprite, 48, 48);
        ToggleButton b = g.AddComponent<ToggleButton>();
        b.defaultSprite = g.GetComponent<Image>().sprite;
        b.alternateSprite = Spr(alternateSprite, 48, 48);
        return b;
    }

    static Text Label(Button b) {
        // Works only on buttons that have a Label child, that is, buttons made with a key or by
        // BtnText.
        return b.transform.Find("Label").GetComponent<Text>();
    }

    /// <summary>
    /// A calendar cell: letter and day texts and a hidden highlight.
    /// </summary>
    static Transform Day(string name, Transform parent) {
        Button b = Comp<Button>(name, parent);
        Txt("Letter", b.transform);
        Txt("Day", b.transform);
        Img("Highlight", b.transform, "calendar-highlight").gameObject.SetActive(false);
        return b.transform;
    }

    /// <summary>
    /// The template for a messages list row, rooted at its background Image under prefabs.
    /// </summary>
    static GameObject ConversationBlock() {
        Image bg = Img("MessagesConversationBlock", prefabs);
        bg.gameObject.AddComponent<Button>();
        MessagesConversationBlock b = bg.gameObject.AddComponent<MessagesConversationBlock>();
        b.background = bg;
        b.border = Img("Border", bg.transform);
        b.portrait = Img("Portrait", bg.transform);
        b.contactName = Txt("ContactName", bg.transform);
        b.dateTime = Txt("DateTime", bg.transform);
        b.messagesCount = Txt("Count", bg.transform);
        b.content = Txt("Content", bg.transform).gameObject.AddComponent<TextWithEllipsis>();
        b.content.maxLength = 40;
        b.answerIcon = Img("AnswerIcon", bg.transform, "icon-answer", 24, 24);
        b.sentColor = Col(0xBBDEFB);
        b.receivedColor = Col(0xFFFFFF);
        return bg.gameObject;
    }

    /// <summary>
    /// Used both for the prefab and for the two blocks placed in the messages content; each block
    /// gets a SendDraft button labelled with the message-send key.
    /// </summary>
    static GameObject MessageBlock(string name, Transform parent) {
        Image bg = Img(name, parent);
        MessageBlock b = bg.gameObject.AddComponent<MessageBlock>();
        bg.gameObject.AddComponent<UIScreenSpaceCulling>();
        b.background = bg;
        b.sender = Txt("Sender", bg.transform);
        b.content = Txt("Content", bg.transform);
        b.attachment = Img("Attachment", bg.transform);
        b.date = Txt("Date", bg.transform);
        b.sendDraftButton = Btn("SendDraft", bg.transform, "message-send", null).gameObject;
        b.sentColor = Col(0xBBDEFB);
        b.receivedColor = Col(0xEEEEEE);
        b.draftColor = Col(0xFFF9C4);
        return bg.gameObject;
    }

    static GameObject DateSeparator(string name, Transform parent) {
        GameObject g = Go(name, parent);
        Txt("Text", g.transform);
        return g;
    }

    /// <summary>
    /// Builds the shape shared by the post template and the pooled entries: a time, a side panel
    /// with a nickname and an image, a background, text and an attachment.
    /// </summary>
    static GameObject PostEntry(string name, Transform parent) {
        GameObject g = Go(name, parent);
        g.AddComponent<UIScreenSpaceCulling>();
        Txt("DateTime", g.transform);
        Image side = Img("Image", g.transform);
        Txt("Nickname", side.transform);
        Img("Image", side.transform);
        Img("Background", g.transform);
        Txt("Text", g.transform);
        Image attachment = Img("Attachment", g.transform);
        // The attachment is a hidden button inside each post.
        attachment.gameObject.AddComponent<Button>();
        attachment.gameObject.SetActive(false);
        return g;
    }

    static FullscreenInput Field(string name, Transform parent, bool hidden, int maxLength) {
        Button b = Comp<Button>(name, parent);
        FullscreenInput input = b.gameObject.AddComponent<FullscreenInput>();
        input.targetText = Txt("Value", b.transform);
        input.hiddenText = hidden;
        input.maxLength = maxLength;
        return input;
    }

    /// <summary>
    /// Builds a dimmed password popup whose checker holds the expected password and the remember
    /// setting, with OK and Cancel wired to Check and Cancel.
    /// </summary>
    static PasswordLockChecker PasswordPopup(string name, Transform parent, string password, bool remember) {
        Transform popup = Popup(name, parent, out Transform box);
        // Dimmed to half-opaque black, unlike the transparent default of Popup.
        popup.GetComponent<Image>().color = new Color(0f, 0f, 0f, .5f);
        PasswordLockChecker c = popup.gameObject.AddComponent<PasswordLockChecker>();
        c.actualPassword = password;
        c.rememberEnabled = remember;
        Key("Title", box, "popup-password-title");
        c.input = Field("Input", box, true, 6);
        c.wrongPasswordMessage = Txt("Wrong", box);
        c.rememberToggle = Comp<UnityEngine.UI.Toggle>("Remember", box);
        // The remember box starts ticked.
        c.rememberToggle.isOn = true;
        Img("Tick", c.rememberToggle.transform, "checkbox", 24, 24);
        Key("Label", c.rememberToggle.transform, "popup-remember");
        Btn("Ok", box, "popup-ok", c.Check);
        Btn("Cancel", box, "popup-cancel", c.Cancel);
        return c;
    }

    static Sprite[] Sprites(List<string> names, float w, float h) {
        // One sprite per name, in list order, all of the same size.
        return names.ConvertAll(n => Spr(n, w, h)).ToArray();
    }

    static string SanitizedName(string name) {
        // Runs the name through Contact so that portrait names follow the same sanitising as the
        // contacts themselves; only the French slot is filled.
        LocalizedField field = new LocalizedField();
        field.addText("Fr", name);
        return new Contact(name, field).sanitizedName;
    }
}

/*
 * Parses the game's CSV text assets into in-memory data for the phone apps. Each Parse method
 * hands its TextAsset to fgCSVReader with a matching ReadLine callback, which reads fixed column
 * positions and adds to a public list or dictionary that the Parse method returns. Localized
 * columns are read in Fr, En, Es, Pt, De, It order into a LocalizedField. Most Parse calls reread
 * their file and append to the collection they returned before; ParseMessages parses once and
 * returns a copy, and ParseLovbirdsMessages returns a copy of a cleared buffer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LostPhone;

public class CSVImportManager : MonoBehaviour
{

    private static CSVImportManager _instance;
    public static CSVImportManager Instance
    {
        get
        {
            return _instance;
        }
    }
	
    public TextAsset interfaceFile;
    public TextAsset calendarFile;
    public TextAsset messagesFile;
    public TextAsset weatherFile;
    public TextAsset galleryFile;
    public TextAsset lovbirdsProfilesFile;
    public TextAsset[] lovbirdsMessagesFiles;
    public TextAsset philAnswersFile;

    public TextAsset diaryFile;

    public TextAsset emailFile;

    public TextAsset forumTopicsFile;
    public TextAsset forumPostsFile;

    public TextAsset ululeBackersFile;

    /// <summary>
    /// Maps language code to interface key to text; filled by ParseInterface.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> interfaceData = new Dictionary<string, Dictionary<string, string>>();
    public List<Contact> contactsData = new List<Contact>();
    public List<CalendarEntry> calendarData = new List<CalendarEntry>();
    public List<WeatherEntry> weatherData = new List<WeatherEntry>();
    public List<LostPhone.GalleryEntry> galleryData = new List<LostPhone.GalleryEntry>();

    public List<LovbirdsProfile> lovbirdsProfilesData = new List<LovbirdsProfile>();
    /// <summary>
    /// Shared scratch list reused for each Lovbirds message file; ParseLovbirdsMessages clears it
    /// and returns a copy.
    /// </summary>
    public List<LovbirdsContact> lovbirdsContactsDataBuffer = new List<LovbirdsContact>();

    public List<DiaryEntry> diaryData = new List<DiaryEntry>();

    public List<AttachmentAnswer> philAnswersData = new List<AttachmentAnswer>();

    public List<EmailConversation> emailData = new List<EmailConversation>();

    public List<ForumTopic> forumTopicsData = new List<ForumTopic>();
    public List<ForumPost> forumPostsData = new List<ForumPost>();

    public List<string> ululeBackersData = new List<string>();
    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }

	void Start() {
		
	}

    public Dictionary<string, Dictionary<string, string>> ParseInterface()
    {
        // Calling ParseInterface a second time throws, since Dictionary.Add rejects a language
        // already present.
        foreach (string language in LocalizationManager.supportedLanguages)
        {
            interfaceData.Add(language, new Dictionary<string, string>());
        }
        fgCSVReader.LoadFromString(interfaceFile.text, new fgCSVReader.ReadLineDelegate(ReadLineInterface));
        return interfaceData;
    }

    void ReadLineInterface(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        // Row 0 is the header and column 0 is unused; column 1 is the key and columns 2 to 7 the
        // translations. Each of the six language codes must be in supportedLanguages, and a
        // repeated key throws.
        interfaceData["Fr"].Add(line[1], line[2]);
        interfaceData["En"].Add(line[1], line[3]);
        interfaceData["Es"].Add(line[1], line[4]);
        interfaceData["Pt"].Add(line[1], line[5]);
        interfaceData["De"].Add(line[1], line[6]);
        interfaceData["It"].Add(line[1], line[7]);
    }

    public List<Contact> ParseMessages()
    {
        // Parsing happens only while the list is empty; callers get a new list, so adding or
        // removing entries leaves contactsData as is.
        if (contactsData.Count == 0) fgCSVReader.LoadFromString(messagesFile.text, new fgCSVReader.ReadLineDelegate(ReadLineMessages));
        return new List<Contact>(contactsData);
    }

    void ReadLineMessages(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        // Rows with an empty column 1 are skipped.
        if (line[1] == string.Empty) return;
        // Name and text columns interleave per language: names in 2, 4, ..., 12 and texts in 3, 5,
        // ..., 13.
        LocalizedField contactName = new LocalizedField();
        contactName.addText("Fr", line[2]);
        contactName.addText("En", line[4]);
        contactName.addText("Es", line[6]);
        contactName.addText("Pt", line[8]);
        contactName.addText("De", line[10]);
        contactName.addText("It", line[12]);
        // The sender marker in column 1 is lowercased before it is stored.
        string sent = line[1].ToLower();
        LocalizedField text = new LocalizedField();
        text.addText("Fr", line[3]);
        text.addText("En", line[5]);
        text.addText("Es", line[7]);
        text.addText("Pt", line[9]);
        text.addText("De", line[11]);
        text.addText("It", line[13]);
        // A row missing either the date in 14 or the time in 15 gets DateTime.MinValue instead of
        // a parsed time.
        DateTime timeSent = (line[14] != string.Empty && line[15] != string.Empty) ? fieldsToDateTime(line[14], line[15]) : DateTime.MinValue;

        // Messages are grouped by the contact's invariant name; the first row for a name creates
        // the Contact, later rows append in file order.
        Contact c = contactsData.Find(x => x.identifier == contactName.getInvariantText());
        if (c == null)
        {
            c = new Contact(contactName.getInvariantText(), contactName);
            contactsData.Add(c);
        }
        c.AddMessage(new Message(contactName, sent, text, timeSent));
    }

    public List<CalendarEntry> ParseCalendar()
    {
        fgCSVReader.LoadFromString(calendarFile.text, new fgCSVReader.ReadLineDelegate(ReadLineCalendar));
        return calendarData;
    }

    void ReadLineCalendar(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        // Columns 7 and 8 hold date and time; a bad value becomes the current time through
        // fieldsToDateTime's catch.
        DateTime entryDate = fieldsToDateTime(line[7], line[8]);

        LocalizedField entryText = new LocalizedField();
        entryText.addText("Fr", line[1]);
        entryText.addText("En", line[2]);
        entryText.addText("Es", line[3]);
        entryText.addText("Pt", line[4]);
        entryText.addText("De", line[5]);
        entryText.addText("It", line[6]);
        calendarData.Add(new CalendarEntry(entryDate, entryText));
    }

    public List<WeatherEntry> ParseWeather()
    {
        fgCSVReader.LoadFromString(weatherFile.text, new fgCSVReader.ReadLineDelegate(ReadLineWeather));
        return weatherData;
    }

    void ReadLineWeather(int line_index, List<string> line)
    {
        if (line_index == 0) return;

        // Columns 7 to 9 are kept as raw strings, temperature included, with no numeric parsing.
        string name = line[7];
        string zipCode = line[8];
        string temperature = line[9];

        LocalizedField weather = new LocalizedField();
        weather.addText("Fr", line[1]);
        weather.addText("En", line[2]);
        weather.addText("Es", line[3]);
        weather.addText("Pt", line[4]);
        weather.addText("De", line[5]);
        weather.addText("It", line[6]);
        weatherData.Add(new WeatherEntry(name, zipCode, temperature, weather));
    }

    public List<LostPhone.GalleryEntry> ParseGallery()
    {
        fgCSVReader.LoadFromString(galleryFile.text, new fgCSVReader.ReadLineDelegate(ReadLineGallery));
        return galleryData;
    }

    void ReadLineGallery(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        string imageIdentifier = line[0];
        DateTime dateTaken = fieldsToDateTime(line[1], line[2]);
        // Only the exact string 1 locks an image; 0, empty or anything else leaves it unlocked.
        bool isLocked = line[3] == "1";

        galleryData.Add(new LostPhone.GalleryEntry(imageIdentifier, dateTaken, isLocked));
    }


    public List<LovbirdsProfile> ParseLovbirdsProfiles()
    {
        fgCSVReader.LoadFromString(lovbirdsProfilesFile.text, new fgCSVReader.ReadLineDelegate(ReadLineLovbirdsProfiles));
        return lovbirdsProfilesData;
    }

    void ReadLineLovbirdsProfiles(int line_index, List<string> line)
    {
        if (line_index == 0) return;

        string name = line[1];
        string age = line[2];
        LocalizedField gender = new LocalizedField();
        gender.addText("Fr", line[3]);
        // Gender and description interleave like the message columns: gender in odd columns 3 to
        // 13, description in even columns 4 to 14.
        gender.addText("En", line[5]);
        gender.addText("Es", line[7]);
        gender.addText("Pt", line[9]);
        gender.addText("De", line[11]);
        gender.addText("It", line[13]);
        LocalizedField description = new LocalizedField();
        description.addText("Fr", line[4]);
        description.addText("En", line[6]);
        description.addText("Es", line[8]);
        description.addText("Pt", line[10]);
        description.addText("De", line[12]);
        description.addText("It", line[14]);

        LovbirdsProfile profile = new LovbirdsProfile(name, age, gender, description);
        // Row 1 is the first profile, so it maps to index 0 and to lovbirdsMessagesFiles[0]; this
        // runs inside the profile file's own read.
        profile.contacts = ParseLovbirdsMessages(line_index - 1);
        lovbirdsProfilesData.Add(profile);
    }

    public List<LovbirdsContact> ParseLovbirdsMessages(int profile)
    {
        // Only profiles 0 and 1 have message files; any higher index gets an empty contact list,
        // so lovbirdsMessagesFiles needs at least two entries.
        if (profile > 1)
        {
            return new List<LovbirdsContact>();
        }
        lovbirdsContactsDataBuffer.Clear();
        fgCSVReader.LoadFromString(lovbirdsMessagesFiles[profile].text, new fgCSVReader.ReadLineDelegate(ReadLineLovbirdsMessages));
        // The copy matters because the buffer is cleared for the next profile; without it every
        // profile would share one list.
        List<LovbirdsContact> returnList = new List<LovbirdsContact>(lovbirdsContactsDataBuffer);
        return returnList;
    }

    void ReadLineLovbirdsMessages(int line_index, List<string> line)
    {
        if (line_index == 0) return;

        if (line[1] == string.Empty) return;

		string contact = line[1];
		// Unlike ReadLineMessages, the sent marker here is stored without lowercasing.
		string sent = line[2];
        LocalizedField text = new LocalizedField();
        text.addText("Fr", line[3]);
        text.addText("En", line[4]);
        text.addText("Es", line[5]);
        text.addText("Pt", line[6]);
        text.addText("De", line[7]);
        text.addText("It", line[8]);
        // Date in column 9 and time in 10; either blank gives DateTime.MinValue.
        DateTime timeSent = (line[9] != string.Empty && line[10] != string.Empty) ? fieldsToDateTime(line[9], line[10]) : DateTime.MinValue;

        // Contacts are matched by name, so one file's rows for the same name merge into one
        // thread.
        LovbirdsContact c = lovbirdsContactsDataBuffer.Find(x => x.name == contact);
        if (c == null)
        {
            c = new LovbirdsContact(contact);
            lovbirdsContactsDataBuffer.Add(c);
        }
        c.AddLovbirdsMessage(new LovbirdsMessage(c.name, sent, text, timeSent));
    }

    public List<DiaryEntry> ParseDiary()
    {
        fgCSVReader.LoadFromString(diaryFile.text, new fgCSVReader.ReadLineDelegate(ReadLineDiary));
        return diaryData;
    }

    void ReadLineDiary(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        if (line[1] == string.Empty) return;
        // dateStringToDateTime has no catch, so a malformed date in column 7 throws out of the
        // parse.
        DateTime entryDate = dateStringToDateTime(line[7]);
        string mood = line[8];

        LocalizedField entryText = new LocalizedField();
        entryText.addText("Fr", line[1]);
        entryText.addText("En", line[2]);
        entryText.addText("Es", line[3]);
        entryText.addText("Pt", line[4]);
        entryText.addText("De", line[5]);
        entryText.addText("It", line[6]);
        diaryData.Add(new DiaryEntry(entryDate, mood, entryText));
    }



    public List<AttachmentAnswer> ParsePhilAnswers()
    {
        fgCSVReader.LoadFromString(philAnswersFile.text, new fgCSVReader.ReadLineDelegate(ReadLinePhilAnswers));
        return philAnswersData;
    }

    void ReadLinePhilAnswers(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        // Column 7 names the attachment the answer belongs to; texts are in 1 to 6.
        string attachmentIdentifier = line[7];
        LocalizedField answer = new LocalizedField();
        answer.addText("Fr", line[1]);
        answer.addText("En", line[2]);
        answer.addText("Es", line[3]);
        answer.addText("Pt", line[4]);
        answer.addText("De", line[5]);
        answer.addText("It", line[6]);
        AttachmentAnswer attachmentAnswer = new AttachmentAnswer(attachmentIdentifier, answer);
        philAnswersData.Add(attachmentAnswer);
    }


    public List<EmailConversation> ParseEmail()
    {
        fgCSVReader.LoadFromString(emailFile.text, new fgCSVReader.ReadLineDelegate(ReadLineEmail));
        return emailData;
    }

    void ReadLineEmail(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        if (line[1] == string.Empty) return;
        // Each language uses three adjacent columns, name, subject, text: Fr in 2 to 4, En in 5 to
        // 7, and so on up to It in 17 to 19.
        LocalizedField contactName = new LocalizedField();
        contactName.addText("Fr", line[2]);
        contactName.addText("En", line[5]);
        contactName.addText("Es", line[8]);
        contactName.addText("Pt", line[11]);
        contactName.addText("De", line[14]);
        contactName.addText("It", line[17]);
        // Column 1 gives the folder, lowercased.
        string folder = line[1].ToLower();
        LocalizedField subject = new LocalizedField();
        subject.addText("Fr", line[3]);
        subject.addText("En", line[6]);
        subject.addText("Es", line[9]);
        subject.addText("Pt", line[12]);
        subject.addText("De", line[15]);
        subject.addText("It", line[18]);
        LocalizedField text = new LocalizedField();
        text.addText("Fr", line[4]);
        text.addText("En", line[7]);
        text.addText("Es", line[10]);
        text.addText("Pt", line[13]);
        text.addText("De", line[16]);
        text.addText("It", line[19]);
        DateTime timeSent = (line[20] != string.Empty && line[21] != string.Empty) ? fieldsToDateTime(line[20], line[21]) : DateTime.MinValue;

        // Emails join a conversation by invariant subject, so two threads with the same subject
        // merge into one.
        EmailConversation e = emailData.Find(x => x.subject.getInvariantText() == subject.getInvariantText());
        if (e == null)
        {
            e = new EmailConversation(subject);
            emailData.Add(e);
        }
        e.AddEmail(new Email(contactName, folder, subject, text, timeSent));
    }

    public List<ForumTopic> ParseForumTopics()
    {
        fgCSVReader.LoadFromString(forumTopicsFile.text, new fgCSVReader.ReadLineDelegate(ReadLineForumTopics));
        return forumTopicsData;
    }

    void ReadLineForumTopics(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        if (line[1] == string.Empty) return;
        // Topic identifier and privacy come after the six title columns, in 7 and 8.
        string identifier = line[7];
        string privacy = line[8];
        LocalizedField title = new LocalizedField();
        title.addText("Fr", line[1]);
        title.addText("En", line[2]);
        title.addText("Es", line[3]);
        title.addText("Pt", line[4]);
        title.addText("De", line[5]);
        title.addText("It", line[6]);
        ForumTopic topic = new ForumTopic(identifier, privacy, title);
        forumTopicsData.Add(topic);
    }

    public List<ForumPost> ParseForumPosts()
    {
        fgCSVReader.LoadFromString(forumPostsFile.text, new fgCSVReader.ReadLineDelegate(ReadLineForumPosts));
        return forumPostsData;
    }

    void ReadLineForumPosts(int line_index, List<string> line)
    {
        if (line_index == 0) return;
        if (line[1] == string.Empty) return;
        // Column 10 holds the topic value stored with the post; username is column 1, and an empty
        // one skips the row.
        string topic = line[10];
        string username = line[1];
        LocalizedField text = new LocalizedField();
        text.addText("Fr", line[2]);
        text.addText("En", line[3]);
        text.addText("Es", line[4]);
        text.addText("Pt", line[5]);
        text.addText("De", line[6]);
        text.addText("It", line[7]);
        // Date in 8 and time in 9; either blank gives DateTime.MinValue.
        DateTime timeSent = (line[8] != string.Empty && line[9] != string.Empty) ? fieldsToDateTime(line[8], line[9]) : DateTime.MinValue;

        ForumPost post = new ForumPost(topic, username, text, timeSent);
        forumPostsData.Add(post);
    }




    public List<string> ParseUluleBackers()
    {
        fgCSVReader.LoadFromString(ululeBackersFile.text, new fgCSVReader.ReadLineDelegate(ReadLineUluleBackers));
		return ululeBackersData;
    }

    void ReadLineUluleBackers(int line_index, List<string> line)
    {
        // Row 0 is not skipped here, so any non-empty first cell, including a header, becomes a
        // backer name after trimming.
        if (line[0] != string.Empty)
        {
            ululeBackersData.Add(line[0].Trim());
        }
    }





    /// <summary>
    /// Reads a day/month/year date and an h:mm AM/PM time: 3:15 PM gives 3 % 12 + 12 = 15 and 12:05
    /// AM gives 12 % 12 = 0. Any parse, index or range error returns DateTime.Now instead of
    /// throwing.
    /// </summary>
    DateTime fieldsToDateTime(string date, string time)
    {
        try
        {
            
            date = date.Trim(new char[] { '\t', ' '});

            string[] dateChunk = date.Split(new char[] { '/' });
            time = time.Trim(new char[] { '\t', ' ' });
            // Splitting on space as well as colon puts the AM or PM token in the third chunk;
            // without one, the index fails and the catch applies.
            string[] timeChunk = time.Split(new char[] { ':', ' ' });
			return new DateTime(int.Parse(dateChunk[2]), int.Parse(dateChunk[1]), int.Parse(dateChunk[0]), int.Parse(timeChunk[0]) % 12 + ((timeChunk[2] == "PM") ? 12 : 0), int.Parse(timeChunk[1]), 0);
        }
        catch (SystemException)
        {
            return DateTime.Now;
        }
    }

    /// <summary>
    /// Uses the same day/month/year order as fieldsToDateTime, with the time set to midnight.
    /// </summary>
    DateTime dateStringToDateTime(string date)
    {
        date = date.Trim(new char[] { '\t', ' ' });
        string[] dateChunk = date.Split(new char[] { '/' });
        return new DateTime(int.Parse(dateChunk[2]), int.Parse(dateChunk[1]), int.Parse(dateChunk[0]), 0, 0, 0);
    }

}

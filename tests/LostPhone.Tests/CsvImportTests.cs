using System;
using System.Collections.Generic;
using LostPhone;
using UnityEngine;
using Xunit;

public class CsvImportTests {
    static CSVImportManager Importer() {
        return new GameObject("CSVImportManager").AddComponent<CSVImportManager>();
    }

    // J25: quoted fields (commas, "" escapes, line breaks), AM/PM times and an empty time in the messages file.
    [Fact]
    public void MessagesKeepQuotedFieldsAndReadTwelveHourTimes() {
        CSVImportManager csv = Importer();
        csv.messagesFile = new TextAsset(
            "id,sender,fr,frText,en,enText,es,esText,pt,ptText,de,deText,it,itText,date,time\n" +
            "1,Received,Zoé,\"Salut, \"\"toi\"\"\",Zoe,\"Hi,\nyou\",Zoe,Hola,Zoe,Olá,Zoe,Hallo,Zoe,Ciao,19/12/2015,03:14 PM\n" +
            "2,sent,Zoé,Minuit,Zoe,Midnight,Zoe,Medianoche,Zoe,Meia-noite,Zoe,Mitternacht,Zoe,Mezzanotte,20/12/2015,12:05 AM\n" +
            "3,waiting,Zoé,Tu es là ?,Zoe,There?,Zoe,¿Estás?,Zoe,Estás?,Zoe,Da?,Zoe,Ci sei?,,\n" +
            ",,,,,,,,,,,,,,,\n" +
            "4,received,Marc,Yo,Marc,Yo,Marc,Yo,Marc,Yo,Marc,Yo,Marc,Yo,21/12/2015,11:59 AM");

        List<Contact> contacts = csv.ParseMessages();

        Assert.Equal(new[] { "Zoé", "Marc" }, contacts.ConvertAll(c => c.identifier));
        List<Message> zoe = contacts[0].messages;
        Assert.Equal(3, zoe.Count);
        Assert.Equal("received", zoe[0].sent);
        Assert.Equal("Salut, \"toi\"", zoe[0].text.getInvariantText());
        Assert.Equal("Hi,\nyou", zoe[0].text.texts["En"]);
        Assert.Equal(new DateTime(2015, 12, 19, 15, 14, 0), zoe[0].dateTime);
        Assert.Equal(new DateTime(2015, 12, 20, 0, 5, 0), zoe[1].dateTime);
        Assert.Equal(DateTime.MinValue, zoe[2].dateTime);
        Assert.Equal("zoe", contacts[0].sanitizedName);
        Assert.Equal(new DateTime(2015, 12, 21, 11, 59, 0), contacts[1].messages[0].dateTime);
    }

    // The other files read their own columns: weather (name, zip, temperature), topics (identifier, privacy), backers.
    [Fact]
    public void OtherFilesReadTheirColumns() {
        CSVImportManager csv = Importer();
        csv.weatherFile = new TextAsset("h,fr,en,es,pt,de,it,name,zip,temp\n1,Ensoleillé,Sunny,Soleado,Ensolarado,Sonnig,Soleggiato,Rivebourg,12345,8°\n");
        csv.forumTopicsFile = new TextAsset("h,fr,en,es,pt,de,it,id,privacy\n1,Règles,Rules,Reglas,Regras,Regeln,Regole,rules,private\n");
        csv.ululeBackersFile = new TextAsset("  Ana Lima \n\nBo Chen");
        csv.calendarFile = new TextAsset("h,fr,en,es,pt,de,it,date,time\n1,Fête,Party,Fiesta,Festa,Fest,Festa,03/01/2016,bad\n");

        WeatherEntry weather = csv.ParseWeather()[0];
        Assert.Equal(new[] { "Rivebourg", "12345", "8°" }, new[] { weather.name, weather.zipCode, weather.temperature });
        ForumTopic topic = csv.ParseForumTopics()[0];
        Assert.Equal(new[] { "rules", "private" }, new[] { topic.identifier, topic.privacy });
        Assert.Equal(new[] { "Ana Lima", "Bo Chen" }, csv.ParseUluleBackers());
        Assert.Equal(DateTime.Now.Date, csv.ParseCalendar()[0].dateTime.Date);
    }
}

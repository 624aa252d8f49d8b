/*
 * Builds a CSVImportManager on a new GameObject, feeds it CSV text through TextAsset and checks
 * the contacts, messages and dates that ParseMessages and ParseCalendar return.
 */
using System;
using System.Collections.Generic;
using LostPhone;
using UnityEngine;
using Xunit;

public class CsvImportTests {
    static CSVImportManager Importer() {
        return new GameObject("CSVImportManager").AddComponent<CSVImportManager>();
    }

    // Quoted fields (commas, "" escapes, line breaks), AM/PM times and an empty time in the messages file.
    [Fact]
    public void MessagesKeepQuotedFieldsAndReadTwelveHourTimes() {
        CSVImportManager csv = Importer();
        // After id and sender come a name and text column for each of six languages, then date and
        // time; the first row quotes a comma, doubled quotes and a line break.
        csv.messagesFile = new TextAsset(
            "id,sender,fr,frText,en,enText,es,esText,pt,ptText,de,deText,it,itText,date,time\n" +
            "1,Received,Zoé,\"Salut, \"\"toi\"\"\",Zoe,\"Hi,\nyou\",Zoe,Hola,Zoe,Olá,Zoe,Hallo,Zoe,Ciao,19/12/2015,03:14 PM\n" +
            "2,sent,Zoé,Minuit,Zoe,Midnight,Zoe,Medianoche,Zoe,Meia-noite,Zoe,Mitternacht,Zoe,Mezzanotte,20/12/2015,12:05 AM\n" +
            "3,waiting,Zoé,Tu es là ?,Zoe,There?,Zoe,¿Estás?,Zoe,Estás?,Zoe,Da?,Zoe,Ci sei?,,\n" +
            ",,,,,,,,,,,,,,,\n" +
            "4,received,Marc,Yo,Marc,Yo,Marc,Yo,Marc,Yo,Marc,Yo,Marc,Yo,21/12/2015,11:59 AM");

        List<Contact> contacts = csv.ParseMessages();

        // Rows are grouped into contacts by name in order of first appearance; the all-comma row
        // adds neither a contact nor a message.
        Assert.Equal(new[] { "Zoé", "Marc" }, contacts.ConvertAll(c => c.identifier));
        List<Message> zoe = contacts[0].messages;
        Assert.Equal(3, zoe.Count);
        // The sender "Received" is read back lowercased.
        Assert.Equal("received", zoe[0].sent);
        Assert.Equal("Salut, \"toi\"", zoe[0].text.getInvariantText());
        Assert.Equal("Hi,\nyou", zoe[0].text.texts["En"]);
        // 03:14 PM becomes 15:14, 12:05 AM becomes 00:05, and an empty date and time give
        // DateTime.MinValue.
        Assert.Equal(new DateTime(2015, 12, 19, 15, 14, 0), zoe[0].dateTime);
        Assert.Equal(new DateTime(2015, 12, 20, 0, 5, 0), zoe[1].dateTime);
        Assert.Equal(DateTime.MinValue, zoe[2].dateTime);
        // The name is lowercased and the accent dropped.
        Assert.Equal("zoe", contacts[0].sanitizedName);
        Assert.Equal(new DateTime(2015, 12, 21, 11, 59, 0), contacts[1].messages[0].dateTime);
    }

    // A calendar time that is not a time gives the day of the import.
    [Fact]
    public void CalendarBadTimeFallsBackToToday() {
        CSVImportManager csv = Importer();
        csv.calendarFile = new TextAsset("h,fr,en,es,pt,de,it,date,time\n1,Fête,Party,Fiesta,Festa,Fest,Festa,03/01/2016,bad\n");
        Assert.Equal(DateTime.Now.Date, csv.ParseCalendar()[0].dateTime.Date);
    }
}

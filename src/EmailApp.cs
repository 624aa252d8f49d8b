/*
 * Shows e-mail conversations either as a list of subjects or as the mails of one conversation,
 * tracking every spawned entry in one list so either view can clear the other. Start loads the
 * conversations from the save if one exists, else from CSVImportManager. Only after that does it
 * let OnFocus draw, because FakeOS calls OnFocus as soon as it activates the app, which can be
 * before Start. Mails in the "waiting" folder stay hidden until OpenEmailsFromNotification copies
 * one into the inbox with a value filled in and saves the whole list.
 */
using LostPhone;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class EmailApp : AbstractApp {
    public Transform listContent;
    public Transform conversationContent;
    public GameObject subjectEntryPrefab;
    public GameObject emailEntryPrefab;

    private List<EmailConversation> conversations;
    private EmailConversation currentConversation;
    private List<GameObject> entries = new List<GameObject>();
    /// <summary>
    /// Set at the end of Start; until then OnFocus returns at once, because conversations would
    /// still be null.
    /// </summary>
    private bool started = false;

    private void Start() {
        if (ES2.Exists("save?tag=EmailConversations")) {
            conversations = ES2.LoadList<EmailConversation>("save?tag=EmailConversations");
        } else {
            conversations = CSVImportManager.Instance.ParseEmail();
        }
        foreach (EmailConversation c in conversations) {
            c.SortEmails();
        }

        started = true;
        OnFocus();
    }

    public override void OnFocus() {
        if (!started) return;

        if (currentConversation != null) {
            ShowConversation(currentConversation);
        } else {
            ShowList();
        }
    }

    /// <summary>
    /// Returns true when it handled Back itself by going from a conversation to the list, so FakeOS
    /// stays in the app; from the list it returns false.
    /// </summary>
    public override bool Back() {
        if (currentConversation == null) return false;

        ShowList();
        return true;
    }

    /// <summary>
    /// Every spawned subject or mail entry is tracked here, so a view switch destroys all of them
    /// in one pass.
    /// </summary>
    private void ClearEntries() {
        foreach (GameObject entry in entries) {
            GameObject.Destroy(entry);
        }
        entries.Clear();
    }

    private void ShowList() {
        currentConversation = null;
        ClearEntries();
        conversations.Sort(EmailConversation.SortByDateDescending);

        foreach (EmailConversation conversation in conversations) {
            Email latest = conversation.GetLatestEmail();
            // A conversation whose latest mail is still waiting is left out of the list entirely.
            if (latest.folder == "waiting") continue;

            GameObject entry = GameObject.Instantiate(subjectEntryPrefab);
            entry.transform.Find("Subject").GetComponent<Text>().text = conversation.subject.getLocalizedText();
            entry.transform.Find("Date").GetComponent<Text>().text = latest.dateTime.ToString("dd/MM/yyyy");

            EmailConversation selected = conversation;
            entry.GetComponent<Button>().onClick.AddListener(() => {
                SoundManager.Instance.PlaySFX("pop");
                ShowConversation(selected);
            });
            entry.transform.SetParent(listContent, false);
            entries.Add(entry);
        }

        listContent.gameObject.SetActive(true);
        conversationContent.gameObject.SetActive(false);
    }

    private void ShowConversation(EmailConversation conversation) {
        currentConversation = conversation;
        ClearEntries();

        foreach (Email email in conversation.emails) {
            if (email.folder == "waiting") continue;

            GameObject entry = GameObject.Instantiate(emailEntryPrefab);
            Transform t = entry.transform;
            t.Find("Contact").GetComponent<Text>().text = email.contact.getLocalizedText();
            t.Find("Subject").GetComponent<Text>().text = email.subject.getLocalizedText();
            // With hh:mm tt the time is in 12-hour form with the culture's AM/PM designator, so
            // 14:05 shows as 02:05 followed by the PM designator.
            t.Find("Date").GetComponent<Text>().text = email.dateTime.ToString("dd/MM/yyyy - hh:mm tt");

            string text = email.text.getLocalizedText();
            // The lazy pattern takes the first bracketed part: in "see [plan] here" the key is
            // "plan". Replace then removes every copy of "[plan]", and Trim only clears the ends,
            // leaving "see  here" with two spaces.
            Match match = Regex.Match(text, @"\[(.*?)\]");
            Transform attachment = t.Find("Attachment");
            attachment.gameObject.SetActive(match.Success);
            if (match.Success) {
                string key = match.Groups[1].Value;
                text = text.Replace(match.Value, string.Empty).Trim();
                attachment.GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetText("interface", "email-download") + " " + key;
                // key is a new local for each mail, so each attachment button downloads its own
                // key.
                attachment.GetComponent<Button>().onClick.AddListener(() => DownloadAttachment(key));
            }
            t.Find("Text").GetComponent<Text>().text = text;

            t.SetParent(conversationContent, false);
            entries.Add(entry);
        }

        listContent.gameObject.SetActive(false);
        conversationContent.gameObject.SetActive(true);
    }

    private void DownloadAttachment(string key) {
        SoundManager.Instance.PlaySFX("attachment");

        if (AttachmentManager.Instance.Download(key)) {
            NotificationManager.Instance.Banner("notif-attachment-downloaded", 2.0f, "info");
        }
    }

    public void OpenEmailsFromNotification(string subject, string replaceValue) {
        NotificationManager.Instance.RemoveWaitingNotification("NewPasswordReceivedNotification");

        // Conversations are matched on their French text, so the subject passed in must be that
        // text whatever the current language is.
        EmailConversation conversation = conversations.Find(c => c.subject.getInvariantText() == subject);
        Email waiting = conversation.emails.Find(e => e.folder == "waiting");
        LocalizedField text = new LocalizedField();
        // The waiting mail acts as a template: each "{0}" in every language's text is replaced.
        // The template itself stays in the list and stays hidden.
        foreach (KeyValuePair<string, string> pair in waiting.text.texts) {
            text.addText(pair.Key, pair.Value.Replace("{0}", replaceValue));
        }
        conversation.AddEmail(new Email(waiting.contact, "inbox", waiting.subject, text, FakeOS.Instance.GetCurrentDate()));
        conversation.SortEmails();
        // Saving here is what makes Start load the saved list on the next run instead of the CSV
        // data.
        ES2.Save(conversations, "save?tag=EmailConversations");

        ShowConversation(conversation);
    }
}

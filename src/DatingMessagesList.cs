/*
 * Lists a profile's conversations, and a click opens the full conversation screen.
 * OpenConversationFromNotification answers the last message in the Phil_free conversation. It
 * reads a file identifier from that message and looks up the matching answer from the CSV. It then
 * appends the reply and either a blank draft or an achievement unlock, and saves the messages
 * under the tag DatingApp restores.
 */
using System;
using System.Collections.Generic;
using LostPhone;
using UnityEngine;
using UnityEngine.UI;

public class DatingMessagesList : AbstractApp {
    public GameObject conversationBlockPrefab;

    public Transform appContent;

    public DatingMessageFullApp datingMessageFullApp;

    private LovbirdsProfile currentProfile;

    private List<AttachmentAnswer> philAnswers;

    private void Start() {
        philAnswers = CSVImportManager.Instance.ParsePhilAnswers();
    }

    public void Show(LovbirdsProfile currentProfile) {
        this.currentProfile = currentProfile;

        foreach (Transform child in appContent) {
            if (child.name != "Logo" && child.name != "Title") GameObject.Destroy(child.gameObject);
        }

        // Walks backwards so the last contact in the list is shown first.
        for (int i = currentProfile.contacts.Count - 1; i >= 0; i--) {
            LovbirdsContact contact = currentProfile.contacts[i];
            GameObject conversationBlock = GameObject.Instantiate(conversationBlockPrefab);
            conversationBlock.GetComponent<LovbirdsConversationBlock>().Show(contact);

            conversationBlock.GetComponentInChildren<Button>().onClick.AddListener(() => {
                SoundManager.Instance.PlaySFX("pop", 0f);

                OpenMessages(contact, false);
            });

            conversationBlock.transform.SetParent(appContent, false);
        }
    }

    public override void OnFocus() {
        // Rebuilds only after Show has given a profile.
        if (currentProfile != null) Show(currentProfile);
    }

    private void OpenMessages(LovbirdsContact contact, bool fromNotifications = false) {
        datingMessageFullApp.Show(contact);
        FakeOS.Instance.LoadApp("datingmessagefull", fromNotifications ? 0f : 1f);
    }

    public void OpenConversationFromNotification(string contact) {
        NotificationManager.Instance.RemoveWaitingNotification("PhilNotification");

        // Needs a profile from an earlier Show; otherwise currentProfile is null here.
        LovbirdsContact c = currentProfile.contacts.Find(e => e.name == contact);

        if (c.name == "Phil_free") {
            string identifier = c.messages[c.messages.Count - 1].text.getLocalizedText();
            // Drops the first and last characters, so "(x.jpg)" becomes "x.jpg"; text shorter than
            // two characters throws.
            identifier = identifier.Substring(1, identifier.Length - 2);

            AttachmentAnswer answer = philAnswers.Find(e => e.identifier == identifier);
            if (answer == null) {
                // Unknown identifiers fall back to a fixed answer, so answer is non-null if that
                // entry exists.
                answer = philAnswers.Find(e => e.identifier == "IMG211220151003PM.jpg");
            }

            DateTime d = c.messages[c.messages.Count - 1].dateTime;
            // One second after the last message keeps the reply after it once Show sorts by date;
            // the draft below is one second later again.
            LovbirdsMessage m = new LovbirdsMessage("Phil_free", "received", answer.text, d.AddSeconds(1));
            c.messages.Add(m);
            // Any other identifier queues an empty draft, which UpdateLastDraft later replaces;
            // this one identifier unlocks an achievement instead.
            if (identifier != "IMG191220150314PM.jpg") {
                LocalizedField field = new LocalizedField();

                LovbirdsMessage message = new LovbirdsMessage("Phil_free", "draft", field, m.dateTime.AddSeconds(1));
                c.messages.Add(message);
            } else {
                AchievementManager.Instance.Unlock("photobooth");
            }

            ES2.Save(c.messages, "save?tag=LovbirdsPhilMessages");
        }

        OpenMessages(c, true);
    }
}

/*
 * Builds the contact list from the message CSV, and Awake attaches portraits by matching each
 * sprite name to a contact's sanitizedName. Show rebuilds the scrolling list, adding a letter
 * separator whenever the first letter of the localized name changes, then one entry per contact
 * with its message count. Clicking an entry fills the full messages app and loads it.
 */
using UnityEngine;
using LostPhone;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ContactsApp : AbstractApp {
    private List<Contact> contacts;

    public GameObject contactEntryPrefab;
    public GameObject contactSeparatorPrefab;

    public Transform appContent;

    public MessagesFullApp messagesApp;

    public Sprite[] portraits;

    private bool started = false;

    private void Awake() {
        contacts = CSVImportManager.Instance.ParseMessages();

        foreach (Sprite sprite in portraits) {
            // Every portrait must match a contact; otherwise Find returns null and the assignment
            // throws.
            contacts.Find(e => e.sanitizedName == sprite.name).portrait = sprite;
        }
    }

	// Use this for initialization
	private void Start () {
        Show();

        started = true;
	}

    private void Show() {
        // Removes everything but the title so repeated focus does not duplicate entries.
        foreach (Transform child in appContent) {
            if (child.name != "AppTitle") GameObject.Destroy(child.gameObject);
        }

        string currentSeparator = string.Empty;
        foreach (Contact contact in contacts) {
            // Separators follow list order and are not sorted here: "Alice", "Anna", "Bob" give A,
            // two entries, B, while a later "Amy" would add a second A.
            if (contact.name.getLocalizedText().Substring(0, 1) != currentSeparator) {
                currentSeparator = contact.name.getLocalizedText().Substring(0, 1);

                GameObject separator = GameObject.Instantiate(contactSeparatorPrefab);
                separator.transform.GetComponentInChildren<Text>().text = currentSeparator.ToUpper();
                separator.transform.SetParent(appContent, false);
            }

            GameObject entry = GameObject.Instantiate(contactEntryPrefab);
            entry.transform.GetComponentInChildren<Text>().text = contact.name.getLocalizedText() + " (" + contact.messages.Count + ")";
            entry.transform.GetComponentInChildren<Image>().sprite = contact.portrait;
            entry.transform.SetParent(appContent, false);

            Contact selectedEntry = contact;
            entry.GetComponent<Button>().onClick.AddListener(() => OpenMessages(selectedEntry));
        }
    }

    public override void OnFocus() {
        if (!started) return;

        Show();
    }

    private void OpenMessages(Contact contact) {
        messagesApp.Show(contact);
        FakeOS.Instance.LoadApp("messagesfull", 0f);
    }

    public void OpenMessagesFromNotification(string contact) {
        Contact c = contacts.Find(e => e.sanitizedName == contact);

        // For this contact only, the message marked "waiting" becomes "received" and takes the
        // current in-game date before the conversation opens.
        if (contact == "alicejeuxdesociete") {
            Message m = c.messages.Find(e => e.sent == "waiting");
            m.sent = "received";
            m.dateTime = FakeOS.Instance.GetCurrentDate();
        }

        OpenMessages(c);
    }
}

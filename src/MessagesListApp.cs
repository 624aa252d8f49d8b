/*
 * Lists every conversation from the imported messages, newest first. Start parses the contacts,
 * sorts each message list ascending, sorts the contacts, attaches portraits by sanitized name,
 * builds the pool and draws. OnFocus redraws only after Start has finished. Opening from a
 * notification can turn a waiting message into a received one, then clears that contact's cached
 * last message and re-sorts.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MessagesListApp : AbstractApp {
    List<Contact> contacts;
    public GameObject conversationBlockPrefab;
    public Transform appContent;
    public MessagesFullApp messagesApp;
    public Sprite[] portraits;
    public GameObjectPool pool;
    bool started = false;

    // Use this for initialization
    void Start () {
        contacts = CSVImportManager.Instance.ParseMessages();
        foreach (Contact c in contacts) {
            // This must run before the contact sort, because that sort caches each contact's last
            // message from this order.
            c.messages.Sort(Message.SortByDateAscending);
        }
        contacts.Sort(Contact.SortByLatestDescending);
        foreach (Sprite portrait in portraits) {
            // Each portrait sprite name has to equal some contact's sanitized name; otherwise Find
            // returns null and the assignment throws.
            contacts.Find(e => e.sanitizedName == portrait.name).portrait = portrait;
        }
        
        // Pool spawn
        pool = new GameObjectPool(conversationBlockPrefab);
        
        // Pre-populate
        foreach (Transform block in appContent) {
            // Every existing child except the title is adopted into the pool.
            if (block.name != "AppTitle") {
                pool.PrePopulate(block.gameObject);
            }
        }
        
        // Spawn
        Show();

        started = true;
    }
    
    void Show() {
        // Unspawn everything first
        pool.UnspawnAll();

        foreach (Contact contact in contacts) {
            GameObject block = pool.Spawn();
            block.GetComponent<MessagesConversationBlock>().Show(contact);
            block.transform.SetParent(appContent, false);
            block.transform.SetAsLastSibling();
            Button b = block.GetComponent<Button>();
            // Pooled blocks keep earlier listeners, so they are cleared before adding one bound to
            // this contact.
            b.onClick.RemoveAllListeners();
            block.GetComponent<Button>().onClick.AddListener(() => {
                SoundManager.Instance.PlaySFX("pop");
                OpenMessages(contact);
            });
        }
    }

    public override void OnFocus ()
    {
        if (!started) {
            return;
        }
        Show();
    }

    void OpenMessages(Contact contact) {
        messagesApp.Show(contact);
        FakeOS.Instance.LoadApp("messagesfull", 0);
    }

    public void OpenMessagesFromNotification(string contact) {
        Contact senderContact = contacts.Find(c => c.sanitizedName == contact);
        // Only this contact key has its first waiting message promoted to received and stamped
        // with the current game date.
        if (contact == "alicejeuxdesociete" && senderContact.messages.Exists(m => m.sent == "waiting")) {
            Message waitingMessage = senderContact.messages.Find(m => m.sent == "waiting");
            waitingMessage.sent = "received";
            waitingMessage.dateTime = FakeOS.Instance.GetCurrentDate();
        }
        OpenMessages(senderContact);
        // The cache is cleared after the conversation is shown, so the sort below recomputes the
        // last message and can pick up the promoted one.
        senderContact.lastMessage = null;
        contacts.Sort(Contact.SortByLatestDescending);
    }
}

/*
 * Shows one dating conversation. It sorts the contact's messages by date, removes earlier blocks
 * while keeping the logo, avatar and name, and adds one block per message. UpdateLastDraft swaps
 * the final message for a new one and saves the list. PhilNotification posts a notification that
 * reopens the Phil_free conversation.
 */
using UnityEngine;
using UnityEngine.UI;
using LostPhone;
using System;

public class DatingMessageFullApp : AbstractApp {
    public Text contactName;
    public Image contactAvatar;

    public Transform appContent;

    public GameObject lovbirdsMessageBlockPrefab;

    private LovbirdsContact currentContact;

    private void Start() {

	}

    public void Show(LostPhone.LovbirdsContact contact) {
        currentContact = contact;
        // Sorting in place reorders the contact's own list, which UpdateLastDraft relies on to
        // find the latest message at the end.
        contact.messages.Sort(LostPhone.LovbirdsMessage.SortByDateAscending);

        foreach (Transform child in appContent) {
            if (child.name != "Logo" && child.name != "AvatarContainer" && child.name != "ContactName") GameObject.Destroy(child.gameObject);
        }

        contactName.text = contact.name;
		contactAvatar.sprite = contact.avatar;

        foreach (LovbirdsMessage message in contact.messages) {
            AddMessage(message);
        }
    }

    private void AddMessage(LovbirdsMessage m) {
        GameObject lovbirdsMessageBlock = GameObject.Instantiate(lovbirdsMessageBlockPrefab);
        lovbirdsMessageBlock.GetComponent<LovbirdsMessageBlock>().Show(m);
        lovbirdsMessageBlock.transform.SetParent(appContent, false);
    }

    /// <summary>
    /// Requires Show to have run and a non-empty list; the new message inherits the replaced one's
    /// time, so its position stays the same. It always saves under the Phil tag.
    /// </summary>
    public void UpdateLastDraft(LovbirdsMessage m) {
        DateTime oldTime = currentContact.messages[currentContact.messages.Count - 1].dateTime;
        currentContact.messages.RemoveAt(currentContact.messages.Count - 1);
        m.dateTime = oldTime;
        currentContact.messages.Add(m);

        ES2.Save(currentContact.messages, "save?tag=LovbirdsPhilMessages");
    }

    public void PhilNotification() {
        LovbirdsOpenIntent intent = new LovbirdsOpenIntent("Sam-thing-else", "Phil_free");
        NotificationManager.Instance.Notify(intent, "popup-notif-lovbirds");
    }
}

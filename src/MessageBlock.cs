/*
 * Renders one Message as a chat bubble. It shows a sender line, either text or an image
 * attachment, and a formatted date, and picks color, alignment and the draft button from the
 * status. Sending a draft changes it to sent with the current in-game date and redraws the same
 * block. After a random 3 to 7 seconds it raises a notification for a fixed contact key. The block
 * keeps a reference to the Message it shows, so SendDraft changes the same object that the contact
 * lists read.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MessageBlock : MonoBehaviour {
    public Color sentColor;
    public Color receivedColor;
    public Color draftColor;
    public Text sender;
    public Text content;
    public Image attachment;
    public Text date;
    public GameObject sendDraftButton;
    public Image background;
    Message messageRef;
    static Dictionary<string,int> db;
	
    void Start () {
        
	}
    
    public void Show(Message message) {
        messageRef = message;
        sender.text = LocalizationManager.Instance.GetText("interface", "message-from") + " " + message.contact.getLocalizedText();
        // A body starting with "[" is treated as an attachment reference. Substring(1, Length - 2)
        // drops the first and last characters, so "[photo3]" looks up "photo3" and shows its full
        // sprite.
        if (message.text.getLocalizedText().StartsWith("[")) {
            content.transform.gameObject.SetActive(false);
            attachment.sprite = AttachmentManager.Instance.GetImageAttachment(message.text.getLocalizedText().Substring(1, message.text.getLocalizedText().Length - 2)).full;
            attachment.transform.gameObject.SetActive(true);
        }
        else {
            content.transform.gameObject.SetActive(true);
            content.text = message.text.getLocalizedText();
            attachment.transform.gameObject.SetActive(false);
        }
        // A dateTime of DateTime.MinValue leaves the date label empty.
        if (message.dateTime == System.DateTime.MinValue) {
            date.text = string.Empty;
        }
        else {
            // hh and tt give a 12-hour clock, so a 14:05 timestamp prints its time as "02:05 PM"
            // under an English culture.
            date.text = message.dateTime.ToString("dd/MM/yyyy - hh:mm tt");
        }

        StyleFromStatus(message);
    }

    void StyleFromStatus(Message message) {
        // A pivot x of 1 aligns sent and draft bubbles to the right, and 0 aligns received ones to
        // the left. Any other status, such as waiting, hides the whole block.
        switch (message.sent) {
            case "sent":
                background.color = sentColor;
                sender.transform.gameObject.SetActive(false);
                transform.GetComponent<RectTransform>().pivot = new Vector2(1f,.5f);
                sendDraftButton.SetActive(false);
                break;
            case "received":
                background.color = receivedColor;
                sender.transform.gameObject.SetActive(true);
                transform.GetComponent<RectTransform>().pivot = new Vector2(0f,.5f);
                sendDraftButton.SetActive(false);
                break;
            case "draft":
                background.color = draftColor;
                sender.transform.gameObject.SetActive(false);
                transform.GetComponent<RectTransform>().pivot = new Vector2(1f, .5f);
                sendDraftButton.SetActive(true);
                // Listeners are cleared first because pooled blocks are reused; otherwise repeated
                // Show calls would stack SendDraft handlers.
                sendDraftButton.GetComponent<Button>().onClick.RemoveAllListeners();
                sendDraftButton.GetComponent<Button>().onClick.AddListener(() => {SendDraft();});
                break;
            default:
                transform.gameObject.SetActive(false);
                break;
        }
    }

    public void SendDraft() {
        SoundManager.Instance.PlaySFX("sendMessage");
        // This mutates the shared Message. The owning Contact's cached lastMessage is not reset
        // here.
        messageRef.sent = "sent";
        messageRef.dateTime = FakeOS.Instance.GetCurrentDate();
        Show(messageRef);
        // Invoke finds the method by its name string, so the string must match the method name
        // exactly.
        Invoke("AliceNotification", Random.Range(3f, 7f));
    }

    public void AliceNotification() {
        // This key matches the sanitized name that MessagesListApp.OpenMessagesFromNotification
        // looks up. That method also turns this contact's waiting message into a received one.
        MessagesOpenIntent intent = new MessagesOpenIntent("alicejeuxdesociete");
        NotificationManager.Instance.Notify(intent, "popup-notif-alice");
    }
}

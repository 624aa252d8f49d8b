/*
 * Renders one dating message as a text bubble or a picture bubble. For a draft, it offers to
 * replace the draft with a photo picked in the gallery. Show can be called again on the same
 * block, which is how a chosen photo replaces the draft on screen. The block keeps the shown
 * message so it can reuse that message's contact.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;

public class LovbirdsMessageBlock : MonoBehaviour {
    public Color sentColor;
    public Color receivedColor;
    public Color draftColor;
    public Text content;
    public Text date;
    public Image attachment;
    public Image background;
    public GameObject sendPhotoButton;

    private LovbirdsMessage messageRef;

    public void Show(LovbirdsMessage message) {
        messageRef = message;

        string text = message.text.getLocalizedText();
        // A text wrapped in brackets names an image: "[img04]" loads the attachment "img04".
        bool isPicture = text.StartsWith("[") && text.EndsWith("]");
        if (isPicture) attachment.sprite = AttachmentManager.Instance.GetImageAttachment(text.Substring(1, text.Length - 2)).full;
        attachment.gameObject.SetActive(isPicture);
        content.text = text;
        content.gameObject.SetActive(!isPicture && text != string.Empty);

        // DateTime.MinValue marks a message without a time, and such a message shows no date.
        date.text = message.dateTime == System.DateTime.MinValue ? string.Empty : message.dateTime.ToString("dd/MM/yyyy - hh:mm tt");

        RectTransform rt = (RectTransform)transform;
        // Sent and draft bubbles pivot on their right edge; every other value of sent pivots on
        // the left.
        switch (message.sent) {
            case "sent":
                background.color = sentColor;
                rt.pivot = new Vector2(1f, .5f);
                break;
            case "draft":
                background.color = draftColor;
                rt.pivot = new Vector2(1f, .5f);
                break;
            default:
                background.color = receivedColor;
                rt.pivot = new Vector2(0f, .5f);
                break;
        }

        sendPhotoButton.SetActive(message.sent == "draft");
        Button button = sendPhotoButton.GetComponent<Button>();
        // Clearing the listeners first keeps a block that is shown again from firing SendPhoto
        // several times.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(SendPhoto);
    }

    private void SendPhoto() {
        SoundManager.Instance.PlaySFX("pop", 0f);
        AttachmentManager.Instance.galleryApp.RegisterAttachmentCallback(OnPhotoSelected);
        FakeOS.Instance.LoadApp("gallery", 1f);
    }

    private void OnPhotoSelected(LostPhone.GalleryEntry entry) {
        LocalizedField field = new LocalizedField();
        // The photo reference is written for every supported language, so the bracket test in Show
        // sees a picture whatever the locale is.
        foreach (string language in LocalizationManager.supportedLanguages) {
            field.addText(language, "[" + entry.identifier + "]");
        }

        LovbirdsMessage message = new LovbirdsMessage(messageRef.contact, "sent", field, FakeOS.Instance.GetCurrentDate());
        GetComponentInParent<DatingMessageFullApp>().UpdateLastDraft(message);
        Show(message);

        SoundManager.Instance.PlaySFX("sendMessage");
        NotificationManager.Instance.InvokePersistentNotification("PhilNotification", Random.Range(3f, 7f));
    }
}

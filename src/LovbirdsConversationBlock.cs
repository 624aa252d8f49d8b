/*
 * Fills a dating conversation row with the contact and its newest non-draft message. When two
 * messages have equal times, the later one in the list wins because the comparison is >=.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;

public class LovbirdsConversationBlock : MonoBehaviour {
    public Text contactName;
    public Text lastMessage;
    public Text date;
    public Image avatar;

    public void Show(LovbirdsContact contact) {
        contactName.text = contact.name;
        avatar.sprite = contact.avatar;

        LovbirdsMessage last = null;
        foreach (LovbirdsMessage m in contact.messages) {
            if (m.sent != "draft" && (last == null || m.dateTime >= last.dateTime)) last = m;
        }

        lastMessage.text = last.text.getLocalizedText();
        date.text = last.dateTime.ToString("dd/MM/yyyy");
    }
}

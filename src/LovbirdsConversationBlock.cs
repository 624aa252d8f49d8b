using LostPhone;
using System;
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

        if (last == null) {
            lastMessage.text = string.Empty;
            date.text = string.Empty;
            return;
        }

        string text = last.text.getLocalizedText();
        lastMessage.text = text.StartsWith("[") ? LocalizationManager.Instance.GetText("interface", "dating-photo-message") : text;
        date.text = last.dateTime == DateTime.MinValue ? string.Empty : last.dateTime.ToString("dd/MM/yyyy");
    }
}

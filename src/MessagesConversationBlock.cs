/*
 * Fills one row of the conversation list from a Contact. It shows the message count, a preview of
 * the last non-draft, non-waiting message, and colors chosen by who wrote it. It also sets the
 * upper-case name, a time or date, and the portrait.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;

public class MessagesConversationBlock : MonoBehaviour {

    public Text contactName;
    public Text dateTime;
    public Text messagesCount;
    public TextWithEllipsis content;
    public Image portrait;
    public Image answerIcon;
    public Image background;
    public Image border;
    public Color sentColor;
    public Color receivedColor;

	void Start () {
	    
	}

    public void Show(Contact contact) {
        Message lastMessage = contact.GetLastMessage();
        messagesCount.text = contact.messages.Count + " " + LocalizationManager.Instance.GetText("interface", "app-name-messages");
        content.SetNewText(lastMessage.text.getLocalizedText());
        
        // A received last message hides the answer icon and uses the received color as background.
        // Every other status shows the icon and swaps the two colors between background and
        // border.
        if (lastMessage.sent == "received") {
            answerIcon.gameObject.SetActive(false);
            background.color = receivedColor;
            border.color = sentColor;
        }
        else {
            answerIcon.gameObject.SetActive(true);
            background.color = sentColor;
            border.color = receivedColor;
        }

        contactName.text = contact.name.getLocalizedText().ToUpper();
        // Compares formatted day strings against the game clock. A message from the current game
        // day shows only its time, such as "09:15 AM"; older ones show the day.
        if (lastMessage.dateTime.ToString("dd/MM/yyyy") == FakeOS.Instance.GetCurrentDate().ToString("dd/MM/yyyy")) {
            dateTime.text = lastMessage.dateTime.ToString("hh:mm tt");
        }
        else {
            dateTime.text = lastMessage.dateTime.ToString("dd/MM/yyyy");
        }
        
        portrait.sprite = contact.portrait;
    }
}

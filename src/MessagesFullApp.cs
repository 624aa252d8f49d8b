/*
 * Shows one contact's full conversation. It sorts the messages with drafts last, then lays out
 * pooled message blocks under the content transform, inserting a date separator whenever the day
 * changes. Init builds both pools once, adopting existing children by name prefix. Init runs from
 * both Start and Show, so Show works even if it is reached first, and the inited flag stops a
 * second build.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;

public class MessagesFullApp : AbstractApp {
    public Contact contact;
    public GameObject messageBlockPrefab;
    public GameObject messagesDateSeparatorPrefab;
    public Transform appContent;
    public Image contactPortrait;
    public Text contactName;
    public GameObjectPool messageBlockPool;
    public GameObjectPool separatorPool;
    public bool inited;
    
    // Use this for initialization
    void Start () {
        Init();
    }

    void Init() {
        if (!inited) {
            messageBlockPool = new GameObjectPool(messageBlockPrefab);
            separatorPool = new GameObjectPool(messagesDateSeparatorPrefab);
            
            foreach (Transform block in appContent) {
                if (block.name.StartsWith("MessageBlock")) {
                    // Children already in the content transform are adopted by name prefix; other
                    // children stay outside both pools.
                    messageBlockPool.PrePopulate(block.gameObject);
                }
                else if (block.name.StartsWith("MessagesDateSeparator")) {
                    separatorPool.PrePopulate(block.gameObject);
                }
            }

            inited = true;
        }
    }

    public void Show(Contact contact) {
        Init();
        
        // Cleanup
        messageBlockPool.UnspawnAll();
        separatorPool.UnspawnAll();
        
        // Show each message block
        contactPortrait.sprite = contact.portrait;
        contactName.text = contact.name.getLocalizedText().ToUpper();
        // Sorts the contact's own list in place, so every view sharing this Contact sees the same
        // order.
        contact.messages.Sort(Message.SortByDateAscending);
        // The first message's day seeds lastDate, so no separator comes before the first block. An
        // empty message list throws here.
        string lastDate = contact.messages[0].dateTime.ToString("dd/MM/yyyy");
        foreach (Message message in contact.messages) {
            // Add a separator for each new date
            string messageDate = message.dateTime.ToString("dd/MM/yyyy");
            // Example: messages on days A, A and B produce block, block, separator "- B -", block.
            if (messageDate != lastDate) {
                GameObject separator = separatorPool.Spawn();
                separator.GetComponentInChildren<Text>(true).text = "- " + messageDate + " -";
                Transform spawnedSeparator = separator.transform;
                // SetParent with false keeps local layout values. SetAsLastSibling appends in
                // message order, since a pooled object could otherwise keep an older position.
                spawnedSeparator.SetParent(appContent, false);
                spawnedSeparator.SetAsLastSibling();
                lastDate = messageDate;
            }

            GameObject block = messageBlockPool.Spawn();
            block.GetComponent<MessageBlock>().Show(message);
            block.GetComponent<UIScreenSpaceCulling>().Reset();
            Transform spawnedBlock = block.transform;
            spawnedBlock.SetParent(appContent, false);
            spawnedBlock.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Calling only plays a pop and shows an error banner for three seconds.
    /// </summary>
    public void Call() {
        SoundManager.Instance.PlaySFX("pop");
        NotificationManager.Instance.Banner("insufficient-credit", 3f, "error");
    }
}

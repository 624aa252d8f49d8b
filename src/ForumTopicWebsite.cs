using UnityEngine;
using System;
using System.Collections.Generic;
using LostPhone;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

/// <summary>
/// Forum private/public topic website app.
/// </summary>
public class ForumTopicWebsite : AbstractApp
{
    // --------------------------------------------------------------------
    // STATE

    private ForumTopic currentTopic;   // could be null initially
    private List<ForumPost> currentPosts;
    public Transform postsContainer;
    public GameObject postEntryPrefab;
    public Text topicNameText;
    public Color[] postSideColors;
    public Color[] postBlockColors;
    public GameObjectPool forumPostPool;
    public Transform poolContainer;
    public Sprite[] avatars;

    /// <summary>
    /// Whether started already.
    /// </summary>
    private bool started;

    /// <summary>
    /// The avatar sprites dictionary.
    /// </summary>
    private Dictionary<string, Sprite> avatarsDictionary = new Dictionary<string, Sprite>();

    /// <summary>
    /// Start method executed at object creation.
    /// </summary>
    void Start()
    {
        // init pool
        this.forumPostPool = new GameObjectPool(this.postEntryPrefab);

        // pre populating
        foreach (Transform p in this.poolContainer)
        {
            this.forumPostPool.PrePopulate(p.gameObject);
        }

        // iterate avatars
        foreach (Sprite sprite in this.avatars)
        {
            // indexing
            this.avatarsDictionary.Add(sprite.name.ToLower(), sprite);
        }

        // update display
        this.UpdateDisplay();

        // set flag
        this.started = true;
    }

    /// <summary>
    /// Callback invoked when the app is focused.
    /// Overriden from parent.
    /// </summary>
    public override void OnFocus()
    {
        // check flag
        if (!this.started)
        {
            // nothing to do
            return;
        }

        // update display
        this.UpdateDisplay();
    }

    /// <summary>
    /// Opens/Refresh the specified topic.
    /// </summary>
    /// <param name="topic">Forum topic.</param>
    /// <param name="posts">Topic's posts.</param>
    public void OpenTopic(ForumTopic topic, List<ForumPost> posts)
    {
        // cache variables
        this.currentTopic = topic;
        this.currentPosts = posts;
    }

    /// <summary>
    /// Updates the display.
    /// </summary>
    private void UpdateDisplay()
    {
        // check
        if (this.currentTopic == null)
        {
            // nothing to do
            return;
        }

        // despawn all
        this.forumPostPool.UnspawnAll();

        // update topic name
        this.topicNameText.text = this.currentTopic.name.getLocalizedText();

        // local variables
        int index = 0;

        // iterate posts
        foreach (ForumPost post in this.currentPosts)
        {
            // spawn element
            GameObject entry = this.forumPostPool.Spawn();

            // cache transform variable for performance
            Transform t = entry.transform;

            // reset animator
            entry.GetComponent<UIScreenSpaceCulling>().Reset();

            // setup datetime
            t.Find("DateTime").GetComponent<Text>().text = string.Format("[{0:dd/MM/yyyy - hh:mm tt}]", post.dateTime);

            // setup nickname
            t.Find("Image/Nickname").GetComponent<Text>().text = post.username;

            // setup avatar
            t.Find("Image/Image").GetComponent<Image>().sprite = this.avatarsDictionary[post.username.ToLower()];

            // apply color
            t.Find("Image").GetComponent<Image>().color = this.postSideColors[index % this.postSideColors.Length];

            // apply color
            t.Find("Background").GetComponent<Image>().color = this.postBlockColors[index % this.postBlockColors.Length];

            // check for attachment
            if (post.text.getLocalizedText().StartsWith("["))
            {
                // hide text
                t.Find("Text").gameObject.SetActive(false);

                // get attachment gameObject
                Transform a = t.Find("Attachment");

                // local variables
                string attachmentKey = post.text.getLocalizedText().Substring(1, post.text.getLocalizedText().Length - 2);

                // get picture
                a.GetComponent<Image>().sprite = AttachmentManager.Instance.GetImageAttachment(attachmentKey).full;

                // show attachment
                a.gameObject.SetActive(true);

                // drop listeners of a previous use of this pooled entry
                a.GetComponent<Button>().onClick.RemoveAllListeners();

                // listen for download
                a.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // play sfx
                    SoundManager.Instance.PlaySFX("attachment");

                    // download
                    this.DownloadAttachment(attachmentKey);
                });
            }
            else
            {
                // hide attachment
                t.Find("Attachment").gameObject.SetActive(false);

                // cache gameObject
                GameObject o = t.Find("Text").gameObject;

                // activate
                o.SetActive(true);

                // update text
                o.GetComponent<Text>().text = post.text.getLocalizedText();
            }

            // parent
            t.SetParent(this.postsContainer, false);

            // ui refresh
            t.SetAsLastSibling();

            // increment
            index++;
        }
    }

    public void DownloadAttachment(string key)
    {
        // download attachment
        if (!AttachmentManager.Instance.Download(key))
        {
            // nothing to do
            return;
        }

        // displays notification
        NotificationManager.Instance.Banner("notif-picture-downloaded", 2.0f, "info");
    }
}

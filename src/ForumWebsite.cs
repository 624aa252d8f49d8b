using UnityEngine;
using System;
using System.Collections.Generic;
using LostPhone;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Forum website app.
/// </summary>
public class ForumWebsite : AbstractApp
{
    // --------------------------------------------------------------------
    // STATE

    private List<ForumTopic> topics;
    private List<ForumPost> posts;
    public GameObject topicEntryPrefab;
    public Transform topicsContainer;
    public ForumTopicWebsite topicPage;
    public ForumLoginWebsite loginPage;
    public Color[] topicIconColors;
    public Color[] topicIconBackgroundColors;
    public Color[] topicBlockColors;
    public Sprite lockIcon;

    /// <summary>
    /// Whether started already.
    /// </summary>
    private bool started;

    /// <summary>
    /// Start method executed at object creation.
    /// </summary>
    void Start()
    {
        // check
        if (ES2.Exists("save?tag=ForumTopics"))
        {
            // get saved data
            this.topics = ES2.LoadList<ForumTopic>("save?tag=ForumTopics");
        }
        else
        {
            // import data
            this.topics = CSVImportManager.Instance.ParseForumTopics();
        }

        // import posts
        this.posts = CSVImportManager.Instance.ParseForumPosts();

        // saved login counts before the login page first shows
        this.loginPage.connected = ES2.Exists("save?tag=ForumLoginConnected") && ES2.Load<bool>("save?tag=ForumLoginConnected");

        // update view topics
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

        // update view topics
        this.UpdateDisplay();
    }

    /// <summary>
    /// Updates the display.
    /// </summary>
    private void UpdateDisplay()
    {
        // destroy children
        foreach (Transform t in this.topicsContainer)
        {
            // destroy
            GameObject.Destroy(t.gameObject);
        }

        // local variables
        int index = 0;

        // iterate all
        foreach (ForumTopic topic in this.topics)
        {
            // spawn
            GameObject go = GameObject.Instantiate(this.topicEntryPrefab);

            // update color
            go.transform.GetComponent<Image>().color = this.topicBlockColors[index % this.topicBlockColors.Length];

            // update name
            go.transform.Find("Name").GetComponent<Text>().text = topic.name.getLocalizedText();

            // update details
            go.transform.Find("Text").GetComponent<Text>().text = string.Empty;

            // update color
            go.transform.Find("Image").GetComponent<Image>().color = this.topicIconBackgroundColors[index % this.topicIconBackgroundColors.Length];

            // update color
            go.transform.Find("Image/Icon").GetComponent<Image>().color = this.topicIconColors[index % this.topicIconColors.Length];

            // check
            if (topic.privacy == "private")
            {
                // update icon
                go.transform.Find("Image").GetComponent<Image>().sprite = this.lockIcon;

                // update color
                go.transform.Find("Image").GetComponent<Image>().color = Color.white;

                // hide icon
                go.transform.Find("Image/Icon").gameObject.SetActive(false);
            }

            // parenting
            go.transform.SetParent(this.topicsContainer, false);

            // local variables
            ForumTopic selectedTopic = topic;

            // setup click event
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                // play sfx
                SoundManager.Instance.PlaySFX("pop");

                // open topic
                this.OpenTopic(selectedTopic);
            });

            // increment
            index++;
        }
    }

    /// <summary>
    /// Open the specified topic.
    /// </summary>
    /// <param name="topic">Topic.</param>
    private void OpenTopic(ForumTopic topic)
    {
        // topic not read yet and not behind the login page
        if (!topic.read && (topic.privacy != "private" || this.loginPage.connected))
        {
            // mark read
            topic.read = true;

            // save topics
            ES2.Save<ForumTopic>(this.topics, "save?tag=ForumTopics");

            // count read
            if (topics.FindAll(t => t.read).Count == topics.Count)
            {
                // unlock
                AchievementManager.Instance.Unlock("avidreading");
            }
        }

        // check for private topic without being logged in
        if (topic.privacy == "private" && !this.loginPage.connected)
        {
            // alert screen
            WebsiteOpenIntent logoutscreenintent = new LostPhone.WebsiteOpenIntent("forumlogin", string.Empty, false);

            // execute
            logoutscreenintent.Execute();
        }
        else
        {
            // notify
            this.topicPage.OpenTopic(topic, this.posts.FindAll(p => p.topic == topic.identifier));

            // check private
            if (topic.privacy == "private")
            {
                // unlock
                AchievementManager.Instance.Unlock("vip");
            }

            // local variables
            string detailsId = "topic-" + topic.identifier;

            // alert screen
            WebsiteOpenIntent intent = new LostPhone.WebsiteOpenIntent("forumtopic", detailsId, false);

            // execute
            intent.Execute();
        }
    }
}

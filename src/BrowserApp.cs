/*
 * Simulates a web browser: named pages are GameObjects looked up from hardcodedWebsiteList, each
 * visit is pushed onto a history stack, and UpdateDisplay shows either the current page or an
 * offline page depending on WiFi state. OnFocus rechecks the connection and, when it has changed,
 * reopens the last page with its parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BrowserApp : AbstractApp
{
    [System.Serializable]
    public struct Website
    {
        public string name;
        public string url;
        public Transform transform;
    }

    public Website[] hardcodedWebsiteList;
    Dictionary<string, Website> existingPages;
    
	public RectTransform offlineTransform;
	ScrollRect scrollRect;

    Stack<Website> history;
    string currentWebsite;

    public Text addressBar;

    bool started = false;

    bool connected = false;

    // Use this for initialization
    void Awake()
    {
        existingPages = new Dictionary<string, Website>();
        foreach (Website website in hardcodedWebsiteList)
        {
            existingPages.Add(website.name, website);
        }

        history = new Stack<Website>();
		
		scrollRect = GetComponent<ScrollRect>();

		started = true;
        connected = false;

        currentWebsite = "home";
        // connected starts false, so this first call opens home when WiFi is up and otherwise just
        // refocuses the home page script.
        OnFocus();
		
    }

    public void OpenWebsite(string name)
    {
        OpenWebsite(name, string.Empty);
    }

    public void OpenWebsite(string name, string urlParams)
    {
        currentWebsite = name;
        // Website is a struct, so appending urlParams changes only this copy and the base url in
        // existingPages stays intact.
        Website temp = existingPages[currentWebsite];
        temp.url += urlParams;
        addressBar.text = temp.url;
        UpdateDisplay();
        
        history.Push(temp);


        if (name == "forum")
        {
            existingPages["home"].transform.GetComponent<HomepageWebsite>().forumVisited = true;
            ES2.Save(true, "save?tag=BrowserForumVisited");
        }
    }

	void UpdateDisplay() {
		// Every page tagged Website is hidden first so only one page is active afterwards.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Website")) {
			go.SetActive(false);
		}

        if (connected)
        {
            Website website = existingPages[currentWebsite];
            scrollRect.content = (RectTransform)website.transform;
            scrollRect.verticalNormalizedPosition = 1.0f;
            existingPages[currentWebsite].transform.gameObject.SetActive(true);

            AbstractApp appScript = existingPages[currentWebsite].transform.GetComponent<AbstractApp>();
            if (appScript != null)
            {
                appScript.OnFocus();
            }
		} else {
			scrollRect.content = offlineTransform;
			offlineTransform.gameObject.SetActive(true);
		}
	}

    public void BackHistoryHandler()
    {
        SoundManager.Instance.PlaySFX("pop");
        BackHistory();
    }

    public bool BackHistory()
    {
        if (history.Count >= 2)
        {
            // The top entry is the current page; the second pop gives the previous one, which
            // OpenWebsite pushes again, so history shrinks by one.
            history.Pop();
            string lastWebsiteName = history.Pop().name;
            OpenWebsite(lastWebsiteName, string.Empty);
            return true;
        }
        return false;
    }

    public override bool Back()
    {
        if (BackHistory())
        {
            return true;
        }

        return false;
    }

	public override void OnFocus()
	{
		if (!started)
			return;
        bool prevConnected = connected;

		connected = WifiManager.Instance.Connected;

        if (prevConnected != connected)
        {
            if(history.Count > 0)
            {
                Website lastWebsite = history.Peek();

                Back();
                // The parameter suffix is recovered by cutting off the base url length; a stored
                // url of base plus ?p=2 yields ?p=2 again.
                OpenWebsite(lastWebsite.name, lastWebsite.url.Substring(existingPages[lastWebsite.name].url.Length));
            }
            else
            {
                OpenWebsite("home");
            }
        }
        else
        {
            // With no change in connection, only the current page's own script, if any, is
            // refocused.
            AbstractApp appScript = existingPages[currentWebsite].transform.GetComponent<AbstractApp>();
            if (appScript != null) appScript.OnFocus();
        }
	}
}

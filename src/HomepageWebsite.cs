/*
 * Shows the forum link in the visited colour when the saved flag or the field says the forum was
 * visited; nothing in this class turns it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomepageWebsite : AbstractApp {
    public Text forumLink;
    public Color visitedColor;
    public bool forumVisited;

    private void Start() {
        if (ES2.Exists("save?tag=BrowserForumVisited")) {
            forumVisited = ES2.Load<bool>("save?tag=BrowserForumVisited");
        }

        OnFocus();
    }

    public override void OnFocus() {
        if (forumVisited) forumLink.color = visitedColor;
    }
}

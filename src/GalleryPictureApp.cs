using UnityEngine;
using UnityEngine.UI;
using LostPhone;
using System.Globalization;

/// <summary>
/// Gallery picture app.
/// </summary>
public class GalleryPictureApp : AbstractApp
{
    /// <summary>
    /// The picture.
    /// </summary>
    public Image picture;

    /// <summary>
    /// The previous picture.
    /// </summary>
    public Image prevPicture;

    /// <summary>
    /// The next picture.
    /// </summary>
    public Image nextPicture;

    /// <summary>
    /// The name.
    /// </summary>
    public Text nameText;

    /// <summary>
    /// The date text.
    /// </summary>
    public Text dateText;

    /// <summary>
    /// The download text.
    /// </summary>
    public Text downloadText;

    // --------------------------------------------------------------------
    // STATE

    private UnityEngine.UI.Extensions.HorizontalScrollSnap swipeController;

    private RectTransform targetTransform;

    // --------------------------------------------------------------------
    // UNITY
    private void Start()
    {
        // fetch
        this.swipeController = this.GetComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();

        // register for swipes
        this.swipeController.OnScreenChanged += OnSwipe;
    }

    /// <summary>
    /// Raises the swipe event.
    /// </summary>
    /// <param name="pageIndex">Page index.</param>
    private void OnSwipe(int pageIndex)
    {
        // local variables
        int direction;

        // verify direction
        switch (pageIndex)
        {
            case 0:
                // left/previous
                direction = -1;
                break;
            case 2:
                // right/next
                direction = 1;
                break;
            default:
            case 1:
                // stop
                return;
        }

        // close
        FakeOS.Instance.Back();

        // swipe
        FakeOS.Instance.GetCurrentApp().GetComponent<GalleryApp>().Swipe(direction);
    }

    /// <summary>
    /// Show the specified entry, prevEntry and nextEntry.
    /// </summary>
    /// <param name="entry">Entry.</param>
    /// <param name="prev">Previous entry.</param>
    /// <param name="next">Next entry.</param>
    public void Show(LostPhone.GalleryEntry entry, LostPhone.GalleryEntry prev, LostPhone.GalleryEntry next)
    {
        // update flag
        entry.read = true;

        // update picture display
        this.picture.sprite = entry.full;

        // update picture display
        this.prevPicture.sprite = prev.full;

        // update picture display
        this.nextPicture.sprite = next.full;

        // update text display
        this.nameText.text = entry.identifier;

        // update date display
        this.dateText.text = LocalizationManager.Instance.GetText("interface", "gallery-picture-date") + " " + entry.date.ToString("d", CultureInfo.CreateSpecificCulture("fr-FR"));

        // check
        if (entry.attachment)
        {
            // update download date display
            this.downloadText.text = LocalizationManager.Instance.GetText("interface", "gallery-picture-download-date") + " " + entry.downloadDate.ToString("d", CultureInfo.CreateSpecificCulture("fr-FR"));

            // show it
            this.downloadText.gameObject.SetActive(true);
        }
        else
        {
            // hide fields
            this.downloadText.gameObject.SetActive(false);
        }

        // scroll to center
        this.swipeController.SetScreen(1);
    }
}

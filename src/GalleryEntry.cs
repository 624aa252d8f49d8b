using LostPhone;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gallery entry.
/// </summary>
public class GalleryEntry : MonoBehaviour
{
    /// <summary>
    /// Associated gallery entry.
    /// </summary>
    public LostPhone.GalleryEntry entryRef;

    /// <summary>
    /// The thumbnail.
    /// </summary>
    public Image thumbnail;

    /// <summary>
    /// The aspect ratio fitter.
    /// </summary>
    public AspectRatioFitter aspectRatioFitter;

    /// <summary>
    /// The border to colorize.
    /// </summary>
    public Image border;

    /// <summary>
    /// The read color.
    /// </summary>
    public Color readColor;

    /// <summary>
    /// The unread color.
    /// </summary>
    public Color unreadColor;

    /// <summary>
    /// Start method executed at object creation.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Show the specified entry.
    /// </summary>
    /// <param name="entry">The entry.</param>
    public void Show(LostPhone.GalleryEntry entry)
    {
        // cache object
        this.entryRef = entry;

        // display associated sprite
        this.thumbnail.sprite = entry.thumbnail;

        // local variabels (to see if the image is portrait or landscape)
        Vector3 bounds = this.thumbnail.sprite.bounds.size;

        // check
        if (bounds.x < bounds.y)
        {
            // configure
            this.aspectRatioFitter.aspectMode = UnityEngine.UI.AspectRatioFitter.AspectMode.EnvelopeParent;
            this.aspectRatioFitter.aspectRatio = 0.3f;
        }

        // check
        this.border.color = entry.read ? this.readColor : this.unreadColor;
    }
}

using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using LostPhone;
using System.Collections.Generic;

/// <summary>
/// Gallery app.
/// </summary>
public class GalleryApp : AbstractApp
{
    /// <summary>
    /// Represents a Picture loaded by unity and displayed on the Gallery panel.
    /// </summary>
    [Serializable]
    public struct GalleryPicture
    {
        public Sprite thumbnail;
        public Sprite full;
    }

    /// <summary>
    /// Represents a method made to communicate with other executables (example: Conversation).
    /// </summary>
    /// <param name="entry">Gallery entry.</param>
    public delegate void SelectAttachmentDelegate(LostPhone.GalleryEntry entry);

    private List<LostPhone.GalleryEntry> entries;
    private SelectAttachmentDelegate OnSelectAttachment = null;
    public GameObject separatorPrefab;
    public GameObject gridPrefab;
    public GalleryPicture[] pictures;
    public GameObject galleryEntryPrefab;
    public Transform appContent;
    public GalleryPictureApp galleryPictureApp;
    private int selectedIndex;
    private bool started;

    /// <summary>
    /// Start method executed at object creation.
    /// </summary>
    private void Start()
    {
        // check
        if (ES2.Exists("save?tag=GalleryEntry"))
        {
            // saving
            this.entries = ES2.LoadList<LostPhone.GalleryEntry>("save?tag=GalleryEntry");
        }
        else
        {
            // import from csv
            this.entries = CSVImportManager.Instance.ParseGallery();

            // sorting by date
            this.entries.Sort(LostPhone.GalleryEntry.SortByDateAscending);

            // saving
            ES2.Save<LostPhone.GalleryEntry>(this.entries, "save?tag=GalleryEntry");
        }

        // link each picture to a gallery entry
        foreach (GalleryPicture p in this.pictures)
        {
            // cache entry
            LostPhone.GalleryEntry entry = this.entries.Find(e => e.identifier == p.full.name + ".jpg");

            // check
            if (entry != null)
            {
                // attaching interface requirements
                entry.thumbnail = p.thumbnail;

                // attaching interface requirements
                entry.full = p.full;
            }
            else
            {
                // error
                Debug.LogError("Entry " + p.full.name + " not found in the .csv!");
            }

            // register attachment
            AttachmentManager.Instance.AddAttachment(p.full.name + ".jpg", entry);
        }

        // flag
        this.started = true;

        // update dsiplay
        this.UpdateDisplay();
    }

    /// <summary>
    /// Downloads the attachment.
    /// </summary>
    /// <param name="identifier">Identifier.</param>
    public void DownloadAttachment(string identifier)
    {
        // find targeted entry
        LostPhone.GalleryEntry entry = this.entries.Find(e => e.identifier == identifier);

        // remove from current list
        this.entries.RemoveAll(e => e.identifier == identifier);

        // update date
        entry.downloadDate = FakeOS.Instance.GetCurrentDate();

        // re-attach at the end
        this.entries.Add(entry);

        // sorting by date
        this.entries.Sort(LostPhone.GalleryEntry.SortByDateAscending);

        // saving
        ES2.Save<LostPhone.GalleryEntry>(this.entries, "save?tag=GalleryEntry");
    }

    /// <summary>
    /// Callback invoked when the app is focused.
    /// Overriden from parent.
    /// </summary>
    public override void OnFocus()
    {
        // check
        if (!this.started)
        {
            // nothing to do
            return;
        }

        // check
        if (this.OnSelectAttachment != null)
        {
            // cache previous app
            Transform t = FakeOS.Instance.GetPreviousApp();

            // check
            if (t == null || t.name != "DatingMessageFullApp")
            {
                // reset
                this.OnSelectAttachment = null;
            }
        }

        // update view gallery
        this.UpdateDisplay();
    }

    /// <summary>
    /// Updates the dsiplay.
    /// </summary>
    private void UpdateDisplay()
    {
        // remove children gameObject
        foreach (Transform t in this.appContent)
        {
            // destroy
            GameObject.Destroy(t.gameObject);
        }

        // cache string for sorting
        string sortKey = string.Empty;

        // cache transform child
        Transform grid = null;

        // iterate gallery entries
        foreach (LostPhone.GalleryEntry entry in this.entries)
        {
            // looks for attachments
            if (!this.ShouldDisplay(entry))
            {
                // next
                continue;
            }

            // check for sorting
            if (entry.downloadDate.ToString("dd/MM/yyyy") != sortKey)
            {
                // update
                sortKey = entry.downloadDate.ToString("dd/MM/yyyy");

                // instantiate
                GameObject sep = GameObject.Instantiate(this.separatorPrefab);

                // change text
                sep.transform.GetComponentInChildren<Text>().text = "- " + sortKey + " -";

                // parent
                sep.transform.SetParent(this.appContent, false);

                // instantiate
                GameObject go = GameObject.Instantiate(this.gridPrefab);

                // parent
                go.transform.SetParent(this.appContent, false);

                // update
                grid = go.transform;
            }

            // instantiate a GalleryEntry on application
            GameObject g = GameObject.Instantiate(this.galleryEntryPrefab);

            // calling to setup UI information
            g.GetComponent<GalleryEntry>().Show(entry);

            // cache entry
            LostPhone.GalleryEntry selectedEntry = entry;

            // adding listener to the instanciated GalleryEntry
            g.GetComponent<Button>().onClick.AddListener(() => this.OnSelectEntry(selectedEntry));

            // parent
            g.transform.SetParent(grid, false);
        }
    }

    /// <summary>
    /// Whether the specified entry should be displayed.
    /// </summary>
    /// <returns><c>true</c>, if display was shoulded, <c>false</c> otherwise.</returns>
    /// <param name="e">The entry.</param>
    private bool ShouldDisplay(LostPhone.GalleryEntry e)
    {
        // local variables
        return !e.attachment || AttachmentManager.Instance.PreviouslyDownloaded(e.identifier);
    }

    /// <summary>
    /// Gets the previous element in the list by index.
    /// Loops to the end if necessary.
    /// </summary>
    /// <returns>The previous element.</returns>
    /// <param name="index">Index.</param>
    private LostPhone.GalleryEntry GetPrev(int index)
    {
        // local variables
        LostPhone.GalleryEntry res;

        // loop (keep going down till match)
        do
        {
            // decrement
            index--;

            // check direction
            if (index < 0)
            {
                // loop
                index = this.entries.Count - 1;
            }

            // cache
            res = this.entries[index];
        } while (!this.ShouldDisplay(res));   // loop (keep going down till match)

        // return value
        return res;
    }

    /// <summary>
    /// Gets the next element in the list by index.
    /// Loops to the begining if necessary.
    /// </summary>
    /// <returns>The next element.</returns>
    /// <param name="index">Index.</param>
    private LostPhone.GalleryEntry GetNext(int index)
    {
        // local variables
        LostPhone.GalleryEntry res;

        // loop (keep going down till match)
        do
        {
            // increment
            index++;

            // check direction
            if (index >= this.entries.Count)
            {
                // looop
                index = 0;
            }

            // cache
            res = this.entries[index];
        } while (!this.ShouldDisplay(res));   // loop (keep going down till match)

        // local variables
        return res;
    }

    /// <summary>
    /// Opens the picture app.
    /// </summary>
    /// <param name="entry">Gallery entry.</param>
    private void OpenPictureApp(LostPhone.GalleryEntry entry)
    {

        // local variables
        this.selectedIndex = this.entries.FindIndex(e => e.identifier == entry.identifier);

        // show this index
        this.galleryPictureApp.Show(entry, this.GetPrev(selectedIndex), this.GetNext(selectedIndex));

        // goto child app
        FakeOS.Instance.LoadApp("gallerypicture", 1f);
    }

    /// <summary>
    /// Swipe the specified direction.
    /// </summary>
    /// <param name="direction">Direction.</param>
    public void Swipe(int direction)
    {
        // local variables
        LostPhone.GalleryEntry nextEntry;

        // check
        if (direction < 0)
        {
            // prev
            nextEntry = this.GetPrev(this.selectedIndex);
        }
        else
        {
            // next
            nextEntry = this.GetNext(this.selectedIndex);
        }

        // open 
        this.OpenPictureApp(nextEntry);
    }

    /// <summary>
    /// Registers for images select.
    /// </summary>
    /// <param name="OnSelectAttachment">On select attachment.</param>
    public void RegisterAttachmentCallback(SelectAttachmentDelegate OnSelectAttachment)
    {
        // cache
        this.OnSelectAttachment = OnSelectAttachment;
    }

    /// <summary>
    /// Selects the entry to open it.
    /// </summary>
    /// <param name="selectedEntry">GalleryEntry.</param>
    private void OnSelectEntry(LostPhone.GalleryEntry selectedEntry)
    {
        // check
        if (this.OnSelectAttachment != null)
        {
            // close
            FakeOS.Instance.Back();

            // call delegates
            this.OnSelectAttachment(selectedEntry);

            // reset
            this.OnSelectAttachment = null;
        }
        else
        {
            // play UI sound
            SoundManager.Instance.PlaySFX("pop");

            // open picture app
            this.OpenPictureApp(selectedEntry);
        }
    }
}

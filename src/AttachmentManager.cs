/*
 * Keeps attachment records keyed by identifier, with their downloaded flags persisted through ES2,
 * plus in-memory maps from identifier to image entry or audio clip. Start reloads the saved
 * records, AddAttachment registers content, and Download flags a record once, saves, and hands
 * images to the gallery app.
 */
using UnityEngine;
using System.Collections.Generic;
using LostPhone;

public class AttachmentManager : MonoBehaviour {
	
	private static AttachmentManager _instance;
	public static AttachmentManager Instance {
		get {
			return _instance;
		}
	}
	
	public GalleryApp galleryApp;
	public MusicPlayerApp musicPlayerApp;
	
	private Dictionary<string, AbstractAttachment> attachmentsDictionary = new Dictionary<string, AbstractAttachment> ();
	private Dictionary<string, LostPhone.GalleryEntry> imageAttachmentsDictionary = new Dictionary<string, LostPhone.GalleryEntry> ();
	private Dictionary<string, AudioClip> audioAttachmentsDictionary = new Dictionary<string, AudioClip> ();
	
	void Awake () {
		_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		if (ES2.Exists ("save?tag=AttachmentsDictionary"))
			attachmentsDictionary = ES2.LoadDictionary<string, AbstractAttachment> ("save?tag=AttachmentsDictionary");
	}
	
	public void AddAttachment(string identifier, LostPhone.GalleryEntry galleryEntry) {
		// A record restored from the save is kept, so its downloaded flag survives; the content
		// map below uses Add, so registering one identifier twice throws.
		if (!attachmentsDictionary.ContainsKey (identifier)) {
			attachmentsDictionary.Add (identifier, new AbstractAttachment (identifier, "image"));
		}
		imageAttachmentsDictionary.Add (identifier, galleryEntry);
	}
	
	public void AddAttachment(string identifier, AudioClip audioClip) {
		if (!attachmentsDictionary.ContainsKey (identifier)) {
			attachmentsDictionary.Add (identifier, new AbstractAttachment (identifier, "audio"));
		}
		audioAttachmentsDictionary.Add (identifier, audioClip);
	}
	
	public LostPhone.GalleryEntry GetImageAttachment(string identifier) {
		return imageAttachmentsDictionary [identifier];
	}
	
	public AudioClip GetAudioAttachment(string identifier) {
		return audioAttachmentsDictionary [identifier];
	}
	
	public bool PreviouslyDownloaded (string key)
	{
		if (attachmentsDictionary.ContainsKey (key) && attachmentsDictionary [key].downloaded) {
			return attachmentsDictionary [key].downloaded;
		}
		return false;
	}
	
	public bool Download (string key)
	{
		// Returns false for unknown keys and for keys already downloaded, so each attachment is
		// downloaded at most once.
		if (!attachmentsDictionary.ContainsKey (key)) {
			return false;
		}
		if (PreviouslyDownloaded (key)) {
			return false;
		}
		AbstractAttachment item = attachmentsDictionary [key];
		item.downloaded = true;
		// Storing the item back keeps the entry current whether AbstractAttachment is a class or a
		// struct; the whole map is then saved.
		attachmentsDictionary [key] = item;
		ES2.Save (attachmentsDictionary, "save?tag=AttachmentsDictionary");

		// Only images are forwarded; audio attachments just get the flag.
		if (item.type == "image") {
			galleryApp.DownloadAttachment (item.identifier);
		}
		return true;
	}
}

/*
 * Runs a phone music player. Start builds one playlist row per song and restores the saved track,
 * play state, shuffle and volume from Easy Save. It then wires up the UI controls. A repeating
 * UpdateProgressBar call moves the seek bar and advances to the next song near the end of each
 * clip. Next, Prev and SetRandomTrack all skip attachment songs that AttachmentManager has not
 * reported as downloaded. SetTrack is the one place that swaps the clip, updates the labels and
 * highlights the row, and the heard volume is the slider level times a multiplier that
 * ReduceForSFX tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class MusicPlayerApp : AbstractApp {
	/// <summary>
	/// One playlist item; a song with attachment set is registered with AttachmentManager and stays
	/// hidden and skipped until it is reported as downloaded.
	/// </summary>
	[Serializable]
	public struct Song {
		public string identifier;

		public string title;
		public string artist;
		
		public AudioClip audioClip;
		public Sprite cover;
		public bool attachment;
	}
	public Song[] playlist;
	/// <summary>
	/// Index into both playlist and playlistEntries, which Start fills in the same order.
	/// </summary>
	int currentSongIndex = 0;

	bool shuffle = false;

	/// <summary>
	/// Seconds between progress updates, and also the margin before the clip end at which playback
	/// moves on.
	/// </summary>
	[Range(0.1f, 1)]
	public float progressBarRefreshRate;

	public AudioSource audioSource;
	public Image coverImage;
	public Text titleText;
	public Text artistText;

	private float volumeLevel = 1f;
	private float volumeMultiplier = 1f;

	public SeekableProgressBar progressBar;
	public ToggleButton playPauseButton;
	public ToggleButton shuffleButton;
	public ToggleButton volumeButton;
	public Button nextButton;
	public Button prevButton;
	public Text currentTimeText;
	public Text totalTimeText;

	public Transform volumePopup;
	public SeekableProgressBar volumeSlider;

	public Transform playlistContent;
	public GameObject playlistEntryPrefab;
	List<PlaylistEntry> playlistEntries = new List<PlaylistEntry>();

	/// <summary>
	/// Set at the end of Start so OnFocus does nothing until the playlist rows exist.
	/// </summary>
	bool started = false;

	void Start() {
		int ind = 0;
		foreach (Song song in playlist) {
			GameObject entry = Instantiate(playlistEntryPrefab);
			// The row is named after the identifier so UpdatePlaylist can find it again with Find.
			entry.name = song.identifier;
			PlaylistEntry entryScript = entry.GetComponent<PlaylistEntry>();
			entryScript.Show(song);
			// Copied on each pass so each click handler keeps its own index instead of the final
			// value of ind.
			int songIndex = ind;
			entryScript.GetComponent<Button>().onClick.AddListener(() => {
				ManualSetTrack(songIndex);
			});
			ind++;
			playlistEntries.Add(entryScript);
			entry.transform.SetParent(playlistContent, false);

			if (song.attachment) {
				AttachmentManager.Instance.AddAttachment(song.identifier, song.audioClip);
				// Attachment rows start hidden unless they were already downloaded.
				entry.SetActive(AttachmentManager.Instance.PreviouslyDownloaded(song.identifier));
			}
		}

		// Current track
		if (ES2.Exists("save?tag=MusicPlayerCurrentTrack")) {
			currentSongIndex = ES2.Load<int>("save?tag=MusicPlayerCurrentTrack");
		} else {
			// With no saved track, playback starts at index 9, so the playlist needs at least ten
			// songs.
			currentSongIndex = 9;
		}
		// Must come after the loop, because SetTrack highlights playlistEntries[index].
		SetTrack(currentSongIndex);

		// Play-Pause
		if (ES2.Exists("save?tag=MusicPlayerPlaying")) {
			if (ES2.Load<bool>("save?tag=MusicPlayerPlaying")) {
				Play();
				playPauseButton.Set(true);
			} else {
				playPauseButton.Set(false);
			}
		} else {
			playPauseButton.Set(true);
			Play();
		}

		// Shuffle
		if (ES2.Exists("save?tag=MusicPlayerShuffle")) {
			if (ES2.Load<bool>("save?tag=MusicPlayerShuffle")) {
				// ToggleShuffle flips the false default, so a saved true turns shuffle on and
				// saves it again.
				ToggleShuffle();
				shuffleButton.Set(false);
			} else {
				shuffleButton.Set(true);
			}
		} else {
			shuffleButton.Set(true);
		}

		// Volume
		if (ES2.Exists("save?tag=MusicPlayerVolume")) {
			volumeSlider.value = ES2.Load<float>("save?tag=MusicPlayerVolume");
		} else {
			 volumeSlider.value = 1;
		}
		// Applied directly here, before the slider listener is added below.
		SetVolume(volumeSlider.value);

		InvokeRepeating("UpdateProgressBar", 0, progressBarRefreshRate);

		// Add Listeners
		progressBar.onSeek.AddListener((t) => Seek(t));
		volumeSlider.onValueChanged.AddListener((v) => SetVolume(v));
		playPauseButton.onClickDefault.AddListener(() => {SoundManager.Instance.PlaySFX("pop"); Pause();});
		playPauseButton.onClickAlternate.AddListener(() => {Play(); SoundManager.Instance.PlaySFX("pop");});
		shuffleButton.onClick.AddListener(() => {ToggleShuffle(); SoundManager.Instance.PlaySFX("pop");});
		volumeButton.onClick.AddListener(() => {OpenVolumePopup(); SoundManager.Instance.PlaySFX("pop");});
		nextButton.onClick.AddListener(() => {Next(); SoundManager.Instance.PlaySFX("pop");});
		prevButton.onClick.AddListener(() => {Prev(); SoundManager.Instance.PlaySFX("pop");});

		started = true;
	}

	public override void OnFocus() {
		if (!started) {
			return;
		}
        UpdatePlaylist();
    }

    void UpdatePlaylist() {
		foreach(Song song in playlist) {
			if (song.attachment) {
				playlistContent.Find(song.identifier).gameObject.SetActive(AttachmentManager.Instance.PreviouslyDownloaded(song.identifier));
			}
		}
	}

	/// <summary>
	/// Saves the index, highlights the row and loads the clip from the start. Playback resumes only
	/// if the source was already playing, so a paused player stays paused on a new track. It does
	/// not clear the old row's highlight, which callers do first. Total time is minutes and
	/// zero-padded seconds: a 125.7 s clip shows 2:05.
	/// </summary>
	void SetTrack(int index) {
		ES2.Save(index, "save?tag=MusicPlayerCurrentTrack");
		playlistEntries[index].SetSelected(true);
		bool wasPlaying = audioSource.isPlaying;
		audioSource.Stop();
		audioSource.time = 0;

		Song song = playlist[index];
		audioSource.clip = song.audioClip;
		coverImage.sprite = song.cover;
		titleText.text = song.title;
		artistText.text = song.artist;

		float length = song.audioClip.length;
		totalTimeText.text = string.Format("{0}:{1:00}", Mathf.FloorToInt(length / 60f), Mathf.FloorToInt(length % 60f));
		currentTimeText.text = "0:00";

		if (wasPlaying) {
			audioSource.Play();
		}
		UpdateProgressBar();
	}

	void UpdateProgressBar() {
		// Example: a 180 s clip with a 0.5 s refresh rate advances at 179.5 s, within one refresh
		// of the end.
		if (audioSource.time >= audioSource.clip.length - progressBarRefreshRate) { // Goes to next track automatically
			Next();
		} else {
			
			// While progressBar reports seeking, its value is not overwritten.
			if (!progressBar.seeking) {
				progressBar.value = audioSource.time / audioSource.clip.length;
				UpdateCurrentTime();
			}
		}
	}

	void UpdateCurrentTime() {
		float time = audioSource.time;
		
		currentTimeText.text = string.Format("{0}:{1:00}", (Mathf.FloorToInt(time / 60f)), Mathf.FloorToInt(time % 60f));
	}

	/// <summary>
	/// Reads progressBar.value rather than t and scales it to the clip minus the refresh margin.
	/// Seeking to 1 on a 180 s clip at a 0.5 s rate lands at 179.5 s, so the immediate
	/// UpdateProgressBar call moves to the next track.
	/// </summary>
	void Seek(float t) {
		audioSource.time = progressBar.value * (audioSource.clip.length - progressBarRefreshRate);
		UpdateProgressBar();
	}

	public void Play() {
		ES2.Save(true, "save?tag=MusicPlayerPlaying");
		audioSource.Play();
	}

	public void Pause() {
		ES2.Save(false, "save?tag=MusicPlayerPlaying");
		audioSource.Pause();
	}

	/// <summary>
	/// Always clears the current row's highlight. With shuffle on, it also picks a random track and
	/// returns true so the caller skips its sequential step.
	/// </summary>
	bool BypassBeforeChangeTrack() {
		playlistEntries[currentSongIndex].SetSelected(false);
		if (shuffle) {
			SetRandomTrack();
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Playlist taps ignore shuffle and always start playback; tapping the current song only plays
	/// the click sound.
	/// </summary>
	public void ManualSetTrack(int index) {
		SoundManager.Instance.PlaySFX("pop");
		if (currentSongIndex != index) { // If already playing, do nothing
			playlistEntries[currentSongIndex].SetSelected(false);
			currentSongIndex = index;
			SetTrack(currentSongIndex);
			playPauseButton.Set(true);
			Play();
		}
	}

	public void Next() {
		if (BypassBeforeChangeTrack()) {
			return;
		}

		// Wraps past the end and keeps stepping while the song is an undownloaded attachment.
		do {
			currentSongIndex ++;
			if (currentSongIndex >= playlist.Length) {
				currentSongIndex = 0;
			}
		} while(playlist[currentSongIndex].attachment && !AttachmentManager.Instance.PreviouslyDownloaded(playlist[currentSongIndex].identifier)); // Skips inexistant tracks
		
		SetTrack(currentSongIndex);
	}

	public void Prev() {
		if (BypassBeforeChangeTrack()) {
			return;
		}
		
		do { // Stops on previously downloaded attachment
			currentSongIndex --;
			if (currentSongIndex < 0) {
				currentSongIndex = playlist.Length - 1;
			}
		} while(playlist[currentSongIndex].attachment && !AttachmentManager.Instance.PreviouslyDownloaded(playlist[currentSongIndex].identifier));

		SetTrack(currentSongIndex);
	}

	public void SetRandomTrack() {
		int newSongIndex = 0;

		// With a single song, index 0 is used, because the inner loop could never find a different
		// index. The inner loop avoids the current song, and the outer loop rejects undownloaded
		// attachments.
		if (playlist.Length > 1) {
			do {
				do { 
					newSongIndex = UnityEngine.Random.Range(0, playlist.Length); 
				} while (newSongIndex == currentSongIndex); 
			} while(playlist[newSongIndex].attachment && !AttachmentManager.Instance.PreviouslyDownloaded(playlist[newSongIndex].identifier)); 
		}
		currentSongIndex = newSongIndex;
		SetTrack(currentSongIndex);
	}

	public void ToggleShuffle() {
		shuffle = !shuffle;
		ES2.Save(shuffle, "save?tag=MusicPlayerShuffle");
    }

	public void OpenVolumePopup() {
		volumePopup.GetComponent<Image>().DOFade(0.5f, 0.2f);
		volumePopup.Find("PopupContainer").GetComponent<RectTransform>().DOAnchorPosY(0, 0.2f);
		volumePopup.gameObject.SetActive(true);
	}

	public void CloseVolumePopup() {
		SoundManager.Instance.PlaySFX("pop");
		volumePopup.GetComponent<Image>().DOFade(0f, 0.2f);
		volumePopup.Find("PopupContainer").GetComponent<RectTransform>().DOAnchorPosY(200, 0.2f);
		volumePopup.gameObject.SetActive(false);
		volumeButton.Set(true);
	}

	/// <summary>
	/// Returns true when the back action closed the volume popup, and false when this app had
	/// nothing to close.
	/// </summary>
	public override bool Back() {
		if (volumePopup.gameObject.activeInHierarchy) {
			CloseVolumePopup();
			return true;
		}
		return false;
	}

	// volumeMultiplier allows to set a volume modifier to lower the music
	void SetVolume(float level) {
		volumeLevel = level;
		UpdateAudioSourceVolume();
		
		ES2.Save(volumeLevel, "save?tag=MusicPlayerVolume");
	}

	public void SetVolumeMultiplier(float multiplier) {
		// Capped at 1 so the music never goes above the slider level; there is no lower bound.
		volumeMultiplier = Mathf.Min(1, multiplier);
		UpdateAudioSourceVolume();
	}

	void UpdateAudioSourceVolume() {
		audioSource.volume = volumeLevel * volumeMultiplier;
	}

	public void ReduceForSFX(float duration) {
		// Tweens the multiplier from 0 back to 1 over three times the given duration: a 0.5 s
		// effect mutes the music and restores it over 1.5 s.
		DOTween.To((u) => SetVolumeMultiplier(u), 0, 1, duration * 3); // This just sets the volume multiplier to 0, gradually brings it back up, then sets it to 1. 
	}
}

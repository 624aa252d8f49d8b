/*
 * One playlist row: Show fills cover, artist and title from a song and resets the background, and
 * SetSelected switches between the default and highlight colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaylistEntry : MonoBehaviour {
	public Image coverImage;
	public Text artistText;
	public Text titleText;
	public Image background;
	public Color defaultColor;
	public Color selectedColor;

	void Start() {

	}

	public void Show(MusicPlayerApp.Song e) {
		coverImage.sprite = e.cover;
		artistText.text = e.artist;
		titleText.text = e.title;

		background.color = defaultColor;
	}

	public void SetSelected(bool selected) {
		if (selected) {
			background.color = selectedColor;
		} else {
			background.color = defaultColor;
		}
	}
}

/*
 * Slides a single notification banner in and out. Show sets the localized key, moves the banner to
 * y -70 and schedules Close after the given seconds. Close cancels any pending timer and slides
 * the banner back to y 20.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NotificationBanner : MonoBehaviour {
	InterfaceText interfaceText;
	Image backgroundImage;
	Text text;
	Color textColor;
	RectTransform rectTransform;

	bool showing;

	void Start() {
		interfaceText = GetComponentInChildren<InterfaceText>();
		text = GetComponentInChildren<Text>();
		backgroundImage = GetComponent<Image>();
		rectTransform = (RectTransform) transform;
	}

	public void Show(string text, float duration) {
		// Closing first cancels the old timer so it cannot hide the new banner early.
		if (showing) {
			Close();
		}
		showing = true;

		interfaceText.key = text;
		interfaceText.RefreshText();
        rectTransform.DOAnchorPosY(-70, 0.2f);
		Invoke("Close", duration);
	}

	public void SetColors(Color backgroundColor, Color textColor) {
		backgroundImage.color = backgroundColor;
		text.color = textColor;
	}

	public void Close() {
        CancelInvoke("Close");
		showing = false;
		rectTransform.DOAnchorPosY(20, 0.2f);
	} 
}

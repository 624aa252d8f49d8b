/*
 * Popup that shows a localized message and plays the intent's sound; its confirm button runs the
 * intent, plays a confirm sound and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopup : MonoBehaviour {
	public InterfaceText content;

	public Button validButton;

	void Start() {

	}

	public void Show(LostPhone.Intent intent, string contentKey) {
		content.key = contentKey;
		content.RefreshText();
		intent.PlaySFX();
		
		validButton.onClick.RemoveAllListeners();
		validButton.onClick.AddListener(() => {
			intent.Execute();
			SoundManager.Instance.PlaySFX("popupValid");
			GetComponentInParent<NotificationPopup>().Close();
		});

		transform.gameObject.SetActive(true);
	}

	public void Close() {
		transform.gameObject.SetActive(false);
	}
}

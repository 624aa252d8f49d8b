/*
 * Shows a confirmation dialog for an intent: it sets the localized text key and plays the intent's
 * sound, and the confirm button runs the intent and then closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopup : MonoBehaviour {
    public InterfaceText content;
    public Button validButton;
    public Button closeButton;

    private void Start() {
        closeButton.onClick.AddListener(Close);
    }

    public void Show(LostPhone.Intent intent, string contentKey) {
        content.key = contentKey;
        content.RefreshText();

        intent.PlaySFX();

        // Clearing first stops an earlier intent from also running on a later confirm.
        validButton.onClick.RemoveAllListeners();
        validButton.onClick.AddListener(() => {
            intent.Execute();
            GetComponentInParent<ConfirmPopup>().Close();
        });

        this.transform.gameObject.SetActive(true);
    }

    public void Close() {
        SoundManager.Instance.PlaySFX("pop", 0f);
        this.transform.gameObject.SetActive(false);
    }
}

/*
 * Keeps a Text showing the interface string for key in the current language, registering with
 * LocalizationManager in Awake so that SwitchLanguage can refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceText : MonoBehaviour {
    public string key;

    private void Awake() {
        LocalizationManager.Instance.interfaceTextList.Add(this);
    }

    private void Start() {
        RefreshText();
    }

    public void RefreshText() {
        // An empty key leaves the text as code set it.
        if (string.IsNullOrEmpty(key)) return;

        GetComponent<Text>().text = LocalizationManager.Instance.GetText("interface", key);
    }
}

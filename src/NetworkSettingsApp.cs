/*
 * Shows the Wi-Fi connection state and puts connecting behind a PasswordLockChecker popup. Start
 * applies the connected look if WifiManager already reports a connection, then subscribes to the
 * popup's events. A correct password runs OnConnect, which records the connection and switches the
 * icon color and label.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkSettingsApp : AbstractApp {
    public PasswordLockChecker popup;
    public Color connectedColor;
    public Image connectedIcon;
    public InterfaceText connectedText;

    void Start() {
        if (WifiManager.Instance.Connected) {
            OnConnect();
        }

        popup.onUnlock += () => {OnConnect();};
        popup.onCancel += () => {OnConnectionFailed();};
    }

    public void OpenWifiPasswordPopup() {
        SoundManager.Instance.PlaySFX("pop");
        // Clears any banner on screen so the new one replaces it.
        NotificationManager.Instance.HideBanner();
        if (!WifiManager.Instance.Connected) {
            popup.Show();
        } else {
            NotificationManager.Instance.Banner("network-connected", type : "info");
        }
    }

    void OnConnect() {
        WifiManager.Instance.Connected = true;
        connectedIcon.color = connectedColor;
        connectedText.key = "network-connected";
        connectedText.RefreshText();
    }

    void OnConnectionFailed() {
        
    }

    public void NotInRangeWarning() {
        SoundManager.Instance.PlaySFX("pop");
        NotificationManager.Instance.Banner("network-not-in-range-warning", type : "error");
    }
}

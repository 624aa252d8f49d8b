/*
 * Holds the Wi-Fi state as a singleton assigned in Awake. Start restores the state saved by ES2,
 * using false when nothing is saved. ChangeState saves the state, swaps the network icon, and
 * unlocks an achievement while connected. The setter runs ChangeState only on a real change.
 */
using UnityEngine;
using UnityEngine.UI;

public class WifiManager : MonoBehaviour
{
    public Image networkIcon;
    public Sprite onlineIcon;
    public Sprite offlineIcon;

    static WifiManager instance;
    public static WifiManager Instance
    {
        get { return instance; }
    }

    bool connected;

    void Awake()
    {
        instance = this;
    }

    public bool Connected
    {
        get
        {
            return connected;
        }

        set
        {
            // Setting the same value again skips the save, the icon update and the unlock.
            if (connected != value)
            {
                connected = value;
                ChangeState();
            }
        }
    }

    void Start()
    {
        if (ES2.Exists("save?tag=Wifi"))
        {
            connected = ES2.Load<bool>("save?tag=Wifi");
        }
        else
        {
            connected = false;
        }

        // Runs on every start, so the icon matches the loaded value and the value is written back.
        ChangeState();
    }

    void ChangeState()
    {
        ES2.Save(connected, "save?tag=Wifi");

        networkIcon.sprite = connected ? onlineIcon : offlineIcon;

        if (connected)
            AchievementManager.Instance.Unlock("freewifi");
    }
}

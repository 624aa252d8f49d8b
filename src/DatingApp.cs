/*
 * Sets up the dating app's two accounts. Start loads the profiles and restores saved messages for
 * profile 1's Phil_free contact. It links the two password popups to achievements and login,
 * builds each profile's suggestion list, and hands out avatar sprites. A login attempt opens the
 * password popup only when online, and the online state is read from WifiManager on each focus.
 */
using LostPhone;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DatingApp : AbstractApp {
    private List<LovbirdsProfile> profiles = new List<LovbirdsProfile>();
    public PasswordLockChecker[] passwordPopups;
    public DatingProfileApp profileApp;

    private int currentAccountIndex = 0;

    private bool started = false;
    private bool connected = false;
    public Sprite[] portraits;

    private void Start() {
        profiles = CSVImportManager.Instance.ParseLovbirdsProfiles();

        // The saved list replaces the CSV messages, so replies and drafts stored by the message
        // screens under the same tag survive restarts.
        if (ES2.Exists("save?tag=LovbirdsPhilMessages")) {
            profiles[1].contacts.Find(e => e.name == "Phil_free").messages = ES2.LoadList<LovbirdsMessage>("save?tag=LovbirdsPhilMessages");
        }

        // Popups 0 and 1 pair with profiles 0 and 1, each with its own saveId; fewer than two only
        // logs an error.
        if (passwordPopups.Length < 2) {
            Debug.LogError("Lovbirds profiles count and password popups count do not match!");
        } else {
            passwordPopups[0].onUnlock += () => {
                AchievementManager.Instance.Unlock("heart");
                OnLogin(profiles[0]);
            };
            passwordPopups[0].saveId = "0";

            passwordPopups[1].onUnlock += () => {
                AchievementManager.Instance.Unlock("heartheart");
                OnLogin(profiles[1]);
            };
            passwordPopups[1].saveId = "1";
        }

        // Suggestions are filtered by invariant gender text, excluding one named profile from each
        // list.
        profiles[0].youMayLike = profiles.FindAll(p => p.gender.getInvariantText() == "Femme" && p.name != "Sam-thing-else");
        profiles[1].youMayLike = profiles.FindAll(p => p.gender.getInvariantText() == "Homme" && p.name != "Sam-thing");

        // A sprite goes to the first profile with a matching lowercased name and no avatar yet.
        // Failing that, it goes to such a contact in profile 0 and then profile 1, so same-named
        // entries are filled in order. Unmatched sprites are logged.
        foreach (Sprite sprite in portraits) {
            LovbirdsProfile profile = profiles.Find(p => p.name.ToLower() == sprite.name && p.avatar == null);
            if (profile != null) {
                profile.avatar = sprite;
            } else {
                LovbirdsContact contact = profiles[0].contacts.Find(c => c.name.ToLower() == sprite.name && c.avatar == null);

                if (contact == null) contact = profiles[1].contacts.Find(c => c.name.ToLower() == sprite.name && c.avatar == null);

                if (contact != null) {
                    contact.avatar = sprite;
                } else {
                    Debug.LogError("Portrait " + sprite.name + " is not used by any contact or profile !");
                }
            }
        }

        started = true;
    }

    public void TryLogin(int accountIndex) {
        if (accountIndex > passwordPopups.Length - 1 || accountIndex < 0) {
            Debug.LogError("The password popup for this account is missing!");
            return;
        }

        SoundManager.Instance.PlaySFX("pop", 0f);

        // Connected is only refreshed in OnFocus, so until the first focus every attempt shows the
        // offline banner.
        if (!connected) {
			NotificationManager.Instance.Banner("lovbirds-offline-warning", 2f, "error");
        } else {
            currentAccountIndex = accountIndex;
            passwordPopups[accountIndex].Show();
        }
    }

    public void OnLogin(LovbirdsProfile profile) {
        profileApp.UpdateProfile(profile);
        FakeOS.Instance.LoadApp("datingprofile", 1f);
    }

    public void LoginFromNotification(string accountName) {
        // Find returns null when no profile has this name.
        OnLogin(profiles.Find(c => c.name == accountName));
    }

    public override void OnFocus() {
        if (!started) return;

        connected = WifiManager.Instance.Connected;
    }
}

/*
 * Fills a dating profile screen from a LovbirdsProfile and rebuilds its list of suggested profiles
 * as buttons. Each suggestion button hands its profile to the other-profile screen and opens that
 * screen through FakeOS. The profile last passed to UpdateProfile is kept so that OpenMessagesList
 * shows that profile's conversations.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;

public class DatingProfileApp : AbstractApp {
    public Text nickname;
    public Text age;
    public Text gender;
    public Text description;
    public Image avatar;

    public Transform youMayLikeContent;
    public GameObject youMayLikePrefab;

    public DatingOtherProfileApp otherProfileApp;
    public DatingMessagesList messagesList;

    private LovbirdsProfile currentProfile;

    public void UpdateProfile(LovbirdsProfile profile) {
        currentProfile = profile;

        nickname.text = profile.name;
        age.text = profile.age + " " + LocalizationManager.Instance.GetText("interface", "dating-age");
        gender.text = profile.gender.getLocalizedText();
        description.text = profile.description.getLocalizedText();
        avatar.sprite = profile.avatar;

        // Old suggestion entries are destroyed before new ones are built, so calling UpdateProfile
        // again does not stack two lists.
        foreach (Transform child in youMayLikeContent) {
            GameObject.Destroy(child.gameObject);
        }

        foreach (LovbirdsProfile other in profile.youMayLike) {
            GameObject entry = GameObject.Instantiate(youMayLikePrefab);
            // Only the direct children of the entry are visited, and each is filled by whichever
            // of Text or Image it carries.
            foreach (Transform child in entry.transform) {
                if (child.GetComponent<Text>() != null) child.GetComponent<Text>().text = other.name;
                if (child.GetComponent<Image>() != null) child.GetComponent<Image>().sprite = other.avatar;
            }

            LovbirdsProfile selected = other;
            entry.GetComponent<Button>().onClick.AddListener(() => {
                SoundManager.Instance.PlaySFX("pop", 0f);
                otherProfileApp.UpdateProfile(selected);
                FakeOS.Instance.LoadApp("datingotherprofile", 1f);
            });
            // Passing false to SetParent keeps the prefab's local layout rather than its world
            // position.
            entry.transform.SetParent(youMayLikeContent, false);
        }
    }

    public void OpenMessagesList() {
        messagesList.Show(currentProfile);
        FakeOS.Instance.LoadApp("datingmessages", 1f);
    }
}

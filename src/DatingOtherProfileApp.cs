/*
 * Fills the inherited profile fields with another profile's name, age with a localized suffix,
 * localized gender and description, and avatar.
 */
using LostPhone;
using UnityEngine;
using UnityEngine.UI;

public class DatingOtherProfileApp : DatingProfileApp {
	private void Start () {
	
	}

    public void UpdateProfile(LostPhone.LovbirdsProfile profile) {
		nickname.text = profile.name;
		age.text = profile.age + " " + LocalizationManager.Instance.GetText("interface", "dating-age");
		gender.text = profile.gender.getLocalizedText();
		avatar.sprite = profile.avatar;
		description.text = profile.description.getLocalizedText();
    }
}

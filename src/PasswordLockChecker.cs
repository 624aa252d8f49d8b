/*
 * Password popup that fires onUnlock when the typed text matches actualPassword, and onCancel when
 * it is dismissed. With rememberEnabled and the toggle on, a successful unlock stores the password
 * under keys built from saveId. Later Show calls then unlock at once, as long as the stored value
 * still equals actualPassword.
 */
using UnityEngine;
using UnityEngine.UI;

public class PasswordLockChecker : MonoBehaviour {
	public FullscreenInput input;
	public string actualPassword;
	public Text wrongPasswordMessage;
	
	public bool rememberEnabled;
	string rememberedPassword = string.Empty;
	public Toggle rememberToggle;

	public string saveId = string.Empty;

	public delegate void UnlockDelegate();
	public event UnlockDelegate onUnlock;
	public delegate void CancelDelegate();
	public event CancelDelegate onCancel;

	void Awake() {
		if (rememberEnabled) {
			rememberToggle.transform.gameObject.SetActive(true);
		} else {
			rememberToggle.transform.gameObject.SetActive(false);
		}

		// The toggle choice is saved only when saveId is set, while the remembered password is
		// saved even without one.
		rememberToggle.onValueChanged.AddListener((v) => {
			if (saveId != string.Empty) {
				ES2.Save(rememberToggle.isOn, "save?tag=PasswordLockChecker" + saveId + "RememberToggle");
			}
		});
		if (ES2.Exists("save?tag=PasswordLockChecker" + saveId + "RememberToggle")) {
			// Only a saved false is applied; otherwise the toggle keeps its scene value.
			if (!ES2.Load<bool>("save?tag=PasswordLockChecker" + saveId + "RememberToggle")) {
				rememberToggle.isOn = false;
			}
		}

		if (ES2.Exists("save?tag=PasswordLockChecker" + saveId + "RememberedPassword")) {
			rememberedPassword = ES2.Load<string>("save?tag=PasswordLockChecker" + saveId + "RememberedPassword");
		}
	}

	public void Check() {
		string password = input.GetText();
		// The input is cleared after both right and wrong attempts.
		input.Reset();
		if (password == actualPassword) {
			Unlock();
		} else {
			SoundManager.Instance.PlaySFX("wrongPassword");
			wrongPasswordMessage.text = LocalizationManager.Instance.GetText("interface", "popup-password-incorrect");
		}
	}

	public void Cancel() {
		Hide();
		// Without subscribers the popup just hides, with no sound.
		if (onCancel != null) {
			SoundManager.Instance.PlaySFX("pop");
			onCancel();
		}
	}

	void Unlock() {
		SoundManager.Instance.PlaySFX("rightPassword");
		wrongPasswordMessage.text = string.Empty;
		Hide();
		if (rememberEnabled && rememberToggle.isOn) {
			rememberedPassword = actualPassword;
			ES2.Save(rememberedPassword, "save?tag=PasswordLockChecker" + saveId + "RememberedPassword");
		}
		if (onUnlock != null) {
			onUnlock();
		} else {
			Debug.LogError("The onUnlock delegate for this popup isn't set!");
		}
	}

	public void Show() {
		transform.gameObject.SetActive(true);
		// Changing actualPassword makes a remembered value stop matching, so the popup asks again.
		if (rememberEnabled && rememberToggle.isOn && rememberedPassword == actualPassword) {
			Unlock();
		}
	}

	public void Hide() {
		transform.gameObject.SetActive(false);
	}
}

/*
 * Restarts the game by deleting the save file and reloading scene 0. This happens on F1, or after
 * autoRestartSeconds without a touch, click or scroll, optionally switching to
 * forceLocaleOnRestart first.
 */
using UnityEngine;

public class RestartManager : MonoBehaviour {
	float lastTouch;
	public string forceLocaleOnRestart;

	public float autoRestartSeconds;
	public bool autoRestart;

	void Start() {
		lastTouch = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (autoRestart) {
			//local touch counter
			if (Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.GetAxis("Mouse ScrollWheel") != 0f) {
				lastTouch = 0;
			} else {
				lastTouch += Time.deltaTime;
			}

			if (lastTouch > autoRestartSeconds) {
				if (forceLocaleOnRestart != string.Empty) {
					LocalizationManager.Instance.SwitchLanguage(forceLocaleOnRestart);
				}
				RestartGame();
			}
		}

		if (Input.GetKeyDown(KeyCode.F1)) {
			if (forceLocaleOnRestart != string.Empty) {
					LocalizationManager.Instance.SwitchLanguage(forceLocaleOnRestart);
			}
			RestartGame();
		}
	}

	public static void RestartGame() {
		if (ES2.Exists("save")) {
			// Every save?tag entry lives in this one file, so deleting it wipes all saved state.
			ES2.Delete("save");
		}
		Application.LoadLevel(0);
	}

	public void RestartGameNonStatic() {
		RestartGame();
	}
}

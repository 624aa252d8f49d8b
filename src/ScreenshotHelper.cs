/*
 * Saves a screenshot under Screenshots/<locale>/ when P is pressed, at the size multiplier chosen
 * with keypad 1 to 4.
 */
using UnityEngine;

public class ScreenshotHelper : MonoBehaviour {
	int superSize;
	void Start() {
		superSize = 1;
	}
	void Update () {
		if (Input.GetKeyDown(KeyCode.P)) {
			// The timestamp goes down to ten-millionths of a second, which keeps file names from
			// colliding.
			string file = "Screenshots/" + LocalizationManager.Instance.CurrentLocale + "/screenshot_" +  System.DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss_fffffff")  + ".png";
			Application.CaptureScreenshot(file, superSize);
			Debug.Log("Screenshot saved to " + file);
		}

		if (Input.GetKeyDown(KeyCode.Keypad1)) {
			superSize = 1;
			Debug.Log("Supersize : " + superSize);
		}
		if (Input.GetKeyDown(KeyCode.Keypad2)) {
			superSize = 2;
			Debug.Log("Supersize : " + superSize);
		}
		if (Input.GetKeyDown(KeyCode.Keypad3)) {
			superSize = 3;
			Debug.Log("Supersize : " + superSize);
		}
		if (Input.GetKeyDown(KeyCode.Keypad4)) {
			superSize = 4;
			Debug.Log("Supersize : " + superSize);
		}
	}
}

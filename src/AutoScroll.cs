/*
 * Scrolls a ScrollRect from top to bottom at speed units per second, scaled by a multiplier that
 * climbs back toward 1 each frame.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class AutoScroll : MonoBehaviour
{
	public bool scrollOnStartup;
	public float speed;
	public float speedMultiplierStep;
	float speedMultiplier = 1.0f;
	bool scrolling;
	UnityEngine.UI.ScrollRect scrollRect;

	void Start() {
		scrollRect = GetComponent<UnityEngine.UI.ScrollRect> ();
		if (scrollOnStartup) {
			Scroll ();
		}
	}

	void Update() {
		if (scrolling) {
			if(speedMultiplier < 1.0f) {
				speedMultiplier = Mathf.Min(speedMultiplier + speedMultiplierStep, 1.0f);
			}
			scrollRect.verticalNormalizedPosition -= speed*Mathf.Clamp01(speedMultiplier)*Time.deltaTime;
			if (scrollRect.verticalNormalizedPosition <= 0.0f) {
				scrollRect.verticalNormalizedPosition = 0.0f;
			}
		}
	}

	public void Scroll() {
		scrollRect.verticalNormalizedPosition = 1.0f;
		scrolling = true;
	}

	public void SetManualControl(){
		// A negative multiplier is clamped to 0, pausing the scroll; with a step of 0.1 it takes
		// 10 frames to resume and 20 to reach full speed.
		speedMultiplier = -1.0f;
	}
}

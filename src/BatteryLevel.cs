/*
 * Sizes a child LayoutElement to the battery charge, read from Android's sticky battery broadcast;
 * for example, 80 percent gives a width of 80/100*47 = 37.6.
 */
using UnityEngine;
using UnityEngine.UI;

public class BatteryLevel : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.GetComponentInChildren<LayoutElement>().preferredWidth = GetBatteryLevel()/100*47;
    }

	public float GetBatteryLevel()
	{
		if (Application.platform == RuntimePlatform.Android) {
			try {
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
					if (unityPlayer != null) {
						using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
							if (currentActivity != null) {
								using (AndroidJavaObject filter = new AndroidJavaObject("android.content.IntentFilter", "android.intent.action.BATTERY_CHANGED")) {
									// Registering with a null receiver just returns the last
									// battery-changed intent, whose extras give level and scale.
									using(AndroidJavaObject batteryStatus = currentActivity.Call<AndroidJavaObject>("registerReceiver", null, filter)) {
										int level = batteryStatus.Call<int>("getIntExtra", "level", -1);
										int scale = batteryStatus.Call<int>("getIntExtra", "scale", -1);
										
										if(level == -1 || scale == -1) {
											// Missing level or scale extras fall back to 50
											// percent.
											return 50.0f;
										}
										
										return ((float)level / scale) * 100.0f;
									}
								}
							}
						}
					}
				}
			} catch (System.Exception) {
			}
		}
		
		// Other platforms, exceptions and null Java objects all end here with 75 percent.
		return 75.0f;
	}
}

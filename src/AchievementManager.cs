/*
 * Singleton that routes achievement unlocks by key to OnUnlock subscribers, or logs the key when
 * nobody has subscribed.
 */
using UnityEngine;
using SA.Common.Pattern;

public class AchievementManager : MonoBehaviour
{
	public event AchievementUnlockedEvent OnUnlock;

    public delegate void AchievementUnlockedEvent(string key); 

    private static AchievementManager _instance;

	public static AchievementManager Instance {
		get {
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
    }

	public void Unlock(string key)
	{
		// With no handlers attached the unlock is only logged, so nothing reaches a game service.
		if (OnUnlock == null) {
			OnUnlockDummy (key);
		} else {
			OnUnlock (key);
		}
	}

	void OnUnlockDummy(string key)
	{
		Debug.Log ("Achievement " + key + " was unlocked!");
	}

	void OnUnlockMobile(string key)
	{
		UM_GameServiceManager gs = Singleton<UM_GameServiceManager>.instance;
		// Unlocks are dropped, not queued, while the service is not connected.
		if (gs.ConnectionSate == UM_ConnectionState.CONNECTED) {
			gs.UnlockAchievement(key);
		}
	}

	void OnPlayerConnected_GPGS() {
		PlayerPrefs.SetInt ("GPGS_State", 1);
	}
}

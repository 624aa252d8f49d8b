/*
 * Singleton that plays a named clip on one shared AudioSource and asks the music player to lower
 * the music for a while.
 */
using UnityEngine;
using System;

public class SoundManager : MonoBehaviour {
    private static SoundManager _instance;
    public static SoundManager Instance {
        get {
            return _instance;
        }
    }

    public AudioSource audioSource;
    public AudioClip[] clips;
    public MusicPlayerApp musicPlayerApp;

    private void Awake() {
        _instance = this;
    }

    public void PlaySFX(string name) {
        PlaySFX(name, -1f);
    }

    // duration: how long the music is lowered (0: not at all, negative: the clip's length).
    public void PlaySFX(string name, float duration) {
        AudioClip clip = Array.Find(clips, c => c.name == name);
        audioSource.clip = clip;
        // Play restarts the single source, so a new effect cuts off one still playing.
        audioSource.Play();

        // Example: PlaySFX(name) passes -1, so a 2.5 s clip lowers the music for 2.5 s.
        if (duration < 0f) duration = clip.length;
        if (duration > 0f) musicPlayerApp.ReduceForSFX(duration);
    }
}

/*
 * Slider that sets seeking while the pointer is held and, on release, raises onSeek with the
 * slider's current value.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SeekableProgressBar : Slider {
    public bool seeking;
    public UnityEvent<float> onSeek = new UnityEvent<float>();

    public override void OnPointerDown(PointerEventData eventData) {
        seeking = true;
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData) {
        base.OnPointerUp(eventData);
        seeking = false;
        onSeek.Invoke(value);
    }
}

/*
 * Two-state button: each click runs the event for the current state, then flips state and swaps
 * the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ToggleButton : Button {
    public bool state = true;
    public Sprite defaultSprite;
    public Sprite alternateSprite;
    public UnityEvent onClickDefault = new UnityEvent();
    public UnityEvent onClickAlternate = new UnityEvent();

    /// <summary>
    /// Changes only state and sprite; neither click event is invoked.
    /// </summary>
    public void Set(bool state) {
        this.state = state;
        Image image = GetComponent<Image>();
        if (image != null) image.sprite = state ? defaultSprite : alternateSprite;
    }

    public override void OnPointerClick(PointerEventData eventData) {
        // When the component is disabled or its object is inactive, no event fires and state stays
        // as it is.
        if (!enabled || !gameObject.activeInHierarchy) return;

        base.OnPointerClick(eventData);
        if (state) {
            onClickDefault.Invoke();
        } else {
            onClickAlternate.Invoke();
        }
        Set(!state);
    }
}

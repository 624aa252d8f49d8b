/*
 * Reports whether the mouse position, taken as a raw screen point, lies inside this object's
 * required 2D collider, which Awake caches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Collider2D))]
public class ColliderDetectMouseover : MonoBehaviour
{
    private Collider2D myCollider;
    private RectTransform rectTransform;

    void Awake()
    {
        myCollider = GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
    }

    public bool isMouseOver()
    {
        return myCollider.OverlapPoint(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
    }
}

using UnityEngine;
using UnityEngine.UI;

// Culls pooled list entries off screen; with no layout engine here every entry is on screen, so Reset shows it again.
public class UIScreenSpaceCulling : MonoBehaviour {
    public void Reset() {
        Graphic graphic = GetComponent<Graphic>();
        if (graphic != null) graphic.enabled = true;
    }
}

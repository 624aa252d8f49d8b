/*
 * Cuts text longer than maxLength to its first maxLength characters, trailing spaces trimmed, then
 * adds "...".
 */
using UnityEngine;
using UnityEngine.UI;

public class TextWithEllipsis : MonoBehaviour {
    public int maxLength = 30;

    public void SetNewText(string text) {
        if (text.Length > maxLength) text = text.Substring(0, maxLength).TrimEnd() + "...";
        GetComponent<Text>().text = text;
    }
}

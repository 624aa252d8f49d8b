using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Fullscreen input.
/// </summary>
[RequireComponent(typeof(Button))]
public class FullscreenInput : MonoBehaviour
{
    /// <summary>
    /// Hide or shows individual characters.
    /// </summary>
    public bool hiddenText;

    /// <summary>
    /// The target text field.
    /// </summary>
    public Text targetText;       

    /// <summary>
    /// The current input text.
    /// </summary>
    private string currentText;       

    /// <summary>
    /// The max length.
    /// </summary>
    public int maxLength = 5;       

    /// <summary>
    /// Start method, executed at the beginning only.
    /// </summary>
    private void Start()
    {
        // setup input
        this.GetComponent<Button>().onClick.AddListener(this.OpenFullscrenKeyboard);

        // cache input
        this.currentText = this.targetText.text;
    }

    /// <summary>
    /// Opens the keyboard and caches the input.
    /// </summary>
    private void OpenFullscrenKeyboard()
    {
        // play sfx
        SoundManager.Instance.PlaySFX("pop");

        // setup fullscreen keyboard
        FullScreenKeyboard.Instance.Open(this, this.maxLength);
    }

    /// <summary>
    /// Sets the input's text.
    /// </summary>
    /// <param name="text">Text.</param>
    public void SetText(string text)
    {
        // caching text for future uses
        this.currentText = text;

        // check
        if (this.hiddenText)
        {
            // local variables
            string tmp = string.Empty;

            // iterate length
            for (int i = 0; i < this.currentText.Length; i++)
            {
                // add separators
                tmp += "●";
            }

            // displays modified value
            this.targetText.text = tmp;
        }
        else
        {
            // displays value
            this.targetText.text = this.currentText;
        }
    }

    /// <summary>
    /// Gets the input's text.
    /// </summary>
    /// <returns>The text.</returns>
    public string GetText()
    {
        // return value
        return this.currentText;   
    }

    /// <summary>
    /// Sets an empty text.
    /// </summary>
    public void Reset()
    {
        // reset
        this.SetText(string.Empty);
    }
}

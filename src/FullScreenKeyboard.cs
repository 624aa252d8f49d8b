using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Manages the Fullscreen keyboard.
/// </summary>
public class FullScreenKeyboard : MonoBehaviour
{
    /// <summary>
    /// The instance.
    /// </summary>
    private static FullScreenKeyboard instance;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>Instance.</value>
    public static FullScreenKeyboard Instance
    { get { return FullScreenKeyboard.instance; } }

    /// <summary>
    /// The display text representing the user's input.
    /// </summary>
    public Text displayText;

    /// <summary>
    /// The target controlling instance.
    /// </summary>
    private FullscreenInput targetInput;

    /// <summary>
    /// The max length that we can input.
    /// </summary>
    private int maxLength;

    private string currentText = string.Empty;
    public Button[] numberButtons;
    public Button backButton;
    public RectTransform keyboardContainer;
    public Image backgroundColor;

    KeyCode[] keyCodes = {
         KeyCode.Alpha0,  KeyCode.Keypad0,
         KeyCode.Alpha1,  KeyCode.Keypad1,
         KeyCode.Alpha2,  KeyCode.Keypad2,
         KeyCode.Alpha3,  KeyCode.Keypad3,
         KeyCode.Alpha4,  KeyCode.Keypad4,
         KeyCode.Alpha5,  KeyCode.Keypad5,
         KeyCode.Alpha6,  KeyCode.Keypad6,
         KeyCode.Alpha7,  KeyCode.Keypad7,
         KeyCode.Alpha8,  KeyCode.Keypad8,
         KeyCode.Alpha9,  KeyCode.Keypad9,
    };

    private void Awake()
    {
        // singleton
        FullScreenKeyboard.instance = this;

        // deactivate
        this.gameObject.SetActive(false);
    }

    private void Start()
    {
        // iterate on buttons
        for (int i = 0; i < this.numberButtons.Length; i++)
        {
            // local variables
            string number = i.ToString();

            // setup button callback
            this.numberButtons[i].onClick.AddListener(() =>
            {
                // press number
                this.PressNumber(number);
            });
        }

        // setup button callback
        this.backButton.onClick.AddListener(() =>
        {
            // press back
            this.PressBack();
        });
    }

    /// <summary>
    /// Show the keyboard with the specified target input and max length.
    /// Then activate.
    /// </summary>
    /// <param name="targetInput">Target input.</param>
    /// <param name="maxLength">Max length.</param>
    public void Open(FullscreenInput targetInput, int maxLength = 5)
    {
        // cache variables
        this.targetInput = targetInput;

        // cache variables
        this.maxLength = maxLength;

        // uses currently existing text
        this.currentText = targetInput.GetText();

        // update display text info
        this.UpdateDisplay();

        // activate
        this.gameObject.SetActive(true);

        // animate in
        this.keyboardContainer.DOAnchorPosY(0, 0.2f);

        // fade in
        this.backgroundColor.DOFade(0.5f, 0.2f);
    }

    public void Update()
    {
        // iterate on key codes
        for (int i = 0; i < keyCodes.Length; i++)
        {
            // check for down, down/up alternating
            if (Input.GetKeyDown(keyCodes[i]))
            {
                // local variables (with kepboard alternating)
                int index = i / 2;

                // press number
                this.PressNumber(index.ToString());
            }
        }

        // check
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            // press back
            this.PressBack();
        }

        // check
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            // validate
            this.Submit();
        }

        // check
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // close
            this.Close();
        }
    }

    /// <summary>
    /// Submit the input.
    /// </summary>
    public void Submit()
    {
        // update target input
        this.targetInput.SetText(this.currentText);

        // close
        this.Close();
    }

    public void Close()
    {
        // animate out
        this.keyboardContainer.DOAnchorPosY(-580, 0.1f);

        // fade out
        this.backgroundColor.DOFade(0f, 0.1f);

        // reset text
        this.Reset();

        // deactivate
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clear the input.
    /// </summary>
    public void Reset()
    {
        // play sfx
        SoundManager.Instance.PlaySFX("pop");

        // reset
        this.currentText = string.Empty;

        // update label
        this.UpdateDisplay();
    }

    private void PressNumber(string number)
    {
        // play sfx
        SoundManager.Instance.PlaySFX("pop");

        // check
        if (this.currentText.Length < this.maxLength)
        {
            // local variables
            this.currentText += number;    // add number
        }

        // update label
        this.UpdateDisplay();
    }

    private void PressBack()
    {
        // play sfx
        SoundManager.Instance.PlaySFX("pop");

        // check
        if (this.currentText.Length > 0)
        {
            // local variables
            this.currentText = currentText.Substring(0, this.currentText.Length - 1);   // remove last digit
        }

        // update label
        this.UpdateDisplay();
    }

    /// <summary>
    /// Updates the display number.
    /// </summary>
    public void UpdateDisplay()
    {
        // apply current label
        this.displayText.text = this.currentText;
    }
}

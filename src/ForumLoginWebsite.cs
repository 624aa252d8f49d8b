using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Login page in the forum.
/// </summary>
public class ForumLoginWebsite : AbstractApp
{
    // --------------------------------------------------------------------
    // STATE

    /// <summary>
    /// Stores dynamic display objects per state.
    /// </summary>
    private Dictionary<string, List<GameObject>> UIObjects;

    /// <summary>
    /// To be set active during the login main state.
    /// </summary>
    public GameObject[] loginObjects;

    /// <summary>
    /// To be set active during the secret answer state.
    /// </summary>
    public GameObject[] secretObjects;

    /// <summary>
    /// The main login input reference.
    /// </summary>
    public FullscreenInput loginInput;

    /// <summary>
    /// The secret question input reference.
    /// </summary>
    public FullscreenInput secretInput;

    /// <summary>
    /// Current login message object reference.
    /// </summary>
    public GameObject loginMessage;

    /// <summary>
    /// Current secret question answer message object reference.
    /// </summary>
    public GameObject secretMessage;

    /// <summary>
    /// Current secret question sent confirmation message object reference.
    /// </summary>
    public GameObject secretSentMessage;

    /// <summary>
    /// The secret answer.
    /// </summary>
    private string secretAnswer = "1961";

    /// <summary>
    /// The current state.
    /// </summary>
    private string currentState;

    /// <summary>
    /// The tries left.
    /// </summary>
    private int triesLeft;

    /// <summary>
    /// Whether the password has been sent.
    /// </summary>
    private bool secretSent;

    /// <summary>
    /// The current password.
    /// </summary>
    private string currentPassword;

    /// <summary>
    /// Whether the user has logged in successfullty.
    /// </summary>
    public bool connected;

    /// <summary>
    /// Start method loads saved data.
    /// </summary>
    void Start()
    {
        // local variables
        if (ES2.Exists("save?tag=ForumLoginTriesLeft"))
        {
            this.triesLeft = ES2.Load<int>("save?tag=ForumLoginTriesLeft");
        }
        else
        {
            this.triesLeft = 3;
        }

        // local variables
        if (ES2.Exists("save?tag=ForumLoginCurrentPassword"))
        {
            this.currentPassword = ES2.Load<string>("save?tag=ForumLoginCurrentPassword");
        }
        else
        {
            this.currentPassword = "impossible";
        }

        // local variables
        if (ES2.Exists("save?tag=ForumLoginCurrentState"))
        {
            this.currentState = ES2.Load<string>("save?tag=ForumLoginCurrentState");
            this.ChangeState(this.currentState);
        }
        else
        {
            this.currentState = "login";
        }

        // local variables
        if (ES2.Exists("save?tag=ForumLoginSecretSent"))
        {
            this.secretSent = ES2.Load<bool>("save?tag=ForumLoginSecretSent");
        }
        else
        {
            this.secretSent = false;
        }

        // local variables
        if (ES2.Exists("save?tag=ForumLoginConnected"))
        {
            this.connected = ES2.Load<bool>("save?tag=ForumLoginConnected");
        }
        else
        {
            this.connected = false;
        }

        // a dynamic map containing defined objects per state
        this.UIObjects = new Dictionary<string, List<GameObject>>();

        // local variables
        List<GameObject> objects = new List<GameObject>();

        // prepare prepare ui objects
        objects.AddRange(this.loginObjects);

        // prepare ui objects
        this.UIObjects.Add("login", objects);

        // local variables
        objects = new List<GameObject>();

        // local variables
        objects.AddRange(this.secretObjects);

        // prepare ui objects
        this.UIObjects.Add("secret", objects);

        // change state
        this.ChangeState(this.currentState);
    }

    /// <summary>
    /// Checks the login.
    /// </summary>
    public void CheckLogin()
    {
        // play ui sound
        SoundManager.Instance.PlaySFX("pop");

        // local variables
        string actual = this.loginInput.GetText();

        // local variables
        if (actual.Length == 0)
        {
            // nothing to do
            return;
        }

        // reset input
        this.loginInput.Reset();

        // local variables
        if (actual == this.currentPassword)
        {
            // hide message
            this.loginMessage.SetActive(false);

            // online
            this.ChangeState("online");
        }
        else
        {
            // decrease tries number
            this.triesLeft--;

            // save tries left
            ES2.Save<int>(this.triesLeft, "save?tag=ForumLoginTriesLeft");

            // local variables
            if (this.triesLeft > 0)
            {
                // show message
                this.loginMessage.SetActive(true);

                // set text
                this.loginMessage.transform.GetComponentInChildren<Text>().text = LocalizationManager.Instance.GetText("interface", string.Format("forum-login-tries-left-{0}", this.triesLeft));
            }
            else
            {
                // change state
                this.ChangeState("secret");
            }
        }
    }

    /// <summary>
    /// Checks the secret.
    /// </summary>
    public void CheckSecret()
    {
        // play ui sound
        SoundManager.Instance.PlaySFX("pop");

        // local variables
        string actual = this.secretInput.GetText();

        // reset input
        this.secretInput.Reset();

        // local variables
        if (actual == this.secretAnswer)
        {
            // hide message
            this.secretMessage.SetActive(false);

            // generate password
            this.GeneratePassword();

            // reset tries to max value
            this.triesLeft = 3;

            // save tries left
            ES2.Save<int>(this.triesLeft, "save?tag=ForumLoginTriesLeft");

            // password was sent
            this.secretSent = true;

            // save sent status
            ES2.Save<bool>(this.secretSent, "save?tag=ForumLoginSecretSent");

            // go back
            this.ChangeState("login");
        }
        else
        {
            // show message
            this.secretMessage.SetActive(true);
        }
    }

    /// <summary>
    /// Changes the state.
    /// </summary>
    /// <param name="newState">New state.</param>
    private void ChangeState(string newState)
    {
        // local variables
        if (newState == "online")
        {
            // close app
            ((BrowserApp)FakeOS.Instance.GetCurrentApp().GetComponent<AbstractApp>()).Back();

            // save state
            this.connected = true;

            // save connected
            ES2.Save<bool>(this.connected, "save?tag=ForumLoginConnected");
        }
        else
        {
            // hide all previous objects
            this.UIObjects[this.currentState].ForEach(o => o.SetActive(false));

            // set state
            this.currentState = newState;

            // show all next objects
            this.UIObjects[this.currentState].ForEach(o => o.SetActive(true));

            // local variables
            if (newState == "login" && this.secretSent)
            {
                // show password was sent
                this.secretSentMessage.SetActive(true);
            }

            // hide messages
            this.secretMessage.SetActive(false);

            // hide messages
            this.loginMessage.SetActive(false);
        }
    }

    /// <summary>
    /// Generates a password.
    /// </summary>
    private void GeneratePassword()
    {
        // local variables
        this.currentPassword = string.Empty;

        // iterate on size
        for (int i = 0; i < 6; i++)
        {
            // adds a random number
            this.currentPassword += UnityEngine.Random.Range(0, 10).ToString();
        }

        // save password
        ES2.Save<string>(this.currentPassword, "save?tag=ForumLoginCurrentPassword");

        // launch notification
        NotificationManager.Instance.InvokePersistentNotification("NewPasswordReceivedNotification", UnityEngine.Random.Range(1.0f, 3.0f), true);
    }

    /// <summary>
    /// New password received notification.
    /// </summary>
    public void NewPasswordReceivedNotification()
    {
        // check
        if (ES2.Exists("save?tag=ForumLoginCurrentPassword"))
        {
            // saving
            this.currentPassword = ES2.Load<string>("save?tag=ForumLoginCurrentPassword");
        }

        // get e-mail intent
        LostPhone.EmailOpenIntent intent = new LostPhone.EmailOpenIntent("Nouveau mot de passe", this.currentPassword);

        // notify intent
        NotificationManager.Instance.Notify(intent, "popup-notif-new-password");
    }
}

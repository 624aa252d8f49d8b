/*
 * Holds the current language and looks up interface strings, parsing them through CSVImportManager
 * only on first use. Switching the language refreshes every registered InterfaceText. In Start,
 * the settings radio group is initialised from the current locale and then wired to
 * SwitchLanguage.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager : MonoBehaviour {
    public static string[] supportedLanguages = { "Fr", "En", "Es", "Pt", "De", "It" };

    // Static so the language and the parsed texts survive a restart.
    public static string currentLocale = "En";
    static Dictionary<string, Dictionary<string, string>> interfaceTexts;

    private static LocalizationManager _instance;
    public static LocalizationManager Instance {
        get {
            return _instance;
        }
    }

    public RadioGroup languageRadioGroup;

    public List<InterfaceText> interfaceTextList = new List<InterfaceText>();

    public string CurrentLocale {
        get {
            return currentLocale;
        }
    }

    private void Awake() {
        _instance = this;
    }

    private void Start() {
        languageRadioGroup.Init(currentLocale);
        languageRadioGroup.OnRadioSelected += SwitchLanguage;
    }

    public string GetText(string file, string key) {
        if (interfaceTexts == null) interfaceTexts = CSVImportManager.Instance.ParseInterface();

        // A key that is absent for the current locale makes this lookup throw.
        return interfaceTexts[currentLocale][key];
    }

    public void SwitchLanguage(string locale) {
        currentLocale = locale;
        // Destroyed texts compare equal to null in Unity and are dropped before the refresh.
        interfaceTextList.RemoveAll(t => t == null);
        foreach (InterfaceText text in interfaceTextList) {
            text.RefreshText();
        }
    }
}

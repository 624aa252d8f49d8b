/*
 * Parses the weather entries once at startup, then on every focus reads the Wi-Fi state, snaps the
 * other-cities panel shut if it is open, and rebuilds the whole display. The first entry fills the
 * main panel, and each later entry becomes a prefab row under the other-cities panel. The
 * canToggle flag blocks toggling while a slide tween runs: opening or closing clears it, and the
 * tween callback sets it again. The scroll rect's content is switched to whichever panel is
 * showing.
 */
using System.Collections.Generic;
using DG.Tweening;
using LostPhone;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WeatherApp : AbstractApp
{
    /// <summary>
    /// Filled once in Start; list order decides which entry goes to the main panel.
    /// </summary>
    List<WeatherEntry> entries;

    public GameObject weatherEntryPrefab;

    public RectTransform defaultTransform;
    public RectTransform otherCitiesTransform;
    public ScrollRect scrollRect;

    /// <summary>
    /// False while an open or close tween runs, so ToggleOther and Back ignore input until the
    /// tween's callback sets it back.
    /// </summary>
    bool canToggle = true;

    bool connected;
    /// <summary>
    /// Set only at the end of Start, so OnFocus calls that arrive before the entries are parsed
    /// return early.
    /// </summary>
    bool started;
    bool otherCitiesVisible;

    public Text offlineWarning;

    public Text mainName;
    public Text mainZip;
    public Text mainTemperature;
    public Text mainDescription;
    public Image mainBackground;
    public GameObject mainCelsius;

    public Sprite mainOffline;
    public Sprite mainConnected;
    /// <summary>
    /// Offline rows take index 0; connected rows take 1 to 3, chosen by weather text.
    /// </summary>
    public Sprite[] backgrounds;

    void Start()
    {
        entries = CSVImportManager.Instance.ParseWeather();

        started = true;

        // Called after started is set, which lets it build the first display instead of returning.
        OnFocus();
    }

    void UpdateDisplay()
    {
        // Only children named as rows are removed, so other children of the panel stay; the name
        // is given when each row is built below.
        foreach (Transform child in otherCitiesTransform)
        {
            if (child.gameObject.name == "WeatherEntry")
                Destroy(child.gameObject);
        }

        // Only the first entry goes to the main panel; an empty list leaves the main panel as it
        // was and adds no rows.
        bool main = true;
        foreach (WeatherEntry entry in entries)
        {
            if (main)
            {
                mainName.text = entry.name;
                mainZip.text = LocalizationManager.Instance.GetText("interface", "weather-zip-code") + " " + entry.zipCode;
                mainTemperature.text = entry.temperature;
                mainDescription.text = entry.weather.getLocalizedText();
                mainBackground.sprite = connected ? mainConnected : mainOffline;

                // When offline, the temperature, description and unit are hidden and the warning
                // is shown instead.
                mainCelsius.SetActive(connected);
                mainTemperature.gameObject.SetActive(connected);
                mainDescription.gameObject.SetActive(connected);
                offlineWarning.gameObject.SetActive(!connected);

                main = false;
            }
            else
            {
                GameObject go = Instantiate(weatherEntryPrefab);

                go.transform.Find("Info").Find("Name").GetComponent<Text>().text = entry.name;
                go.transform.Find("Info").Find("Zip").GetComponent<Text>().text = LocalizationManager.Instance.GetText("interface", "weather-zip-code") + " " + entry.zipCode;
                // Offline rows keep their name and zip code but show "--" for temperature and
                // description.
                go.transform.Find("Temperature").GetComponent<Text>().text = connected ? entry.temperature : "--";
                go.transform.Find("Description").GetComponent<Text>().text = connected ? entry.weather.getLocalizedText() : "--";

                Sprite background;
                if (connected)
                {
                    // Matching on the invariant text keeps the choice independent of the current
                    // language; any text other than the two cases takes backgrounds[3].
                    switch (entry.weather.getInvariantText())
                    {
                        case "Ensoleillé":
                            background = backgrounds[1];
                            break;
                        case "Légère pluie":
                            background = backgrounds[2];
                            break;
                        default:
                            background = backgrounds[3];
                            break;
                    }
                }
                else
                {
                    background = backgrounds[0];
                    // Only offline rows hide the unit; connected rows keep the prefab's own state.
                    go.transform.Find("Celsius").gameObject.SetActive(false);
                }
                go.transform.Find("Background").GetComponent<Image>().sprite = background;

                // Passing false keeps the prefab's local layout relative to the new parent.
                go.transform.SetParent(otherCitiesTransform, false);
                go.name = "WeatherEntry";
            }
        }
    }

    public override void OnFocus()
    {
        if (!started)
            return;

        // Re-read on each focus, so a Wi-Fi change made elsewhere shows the next time this app is
        // focused.
        connected = WifiManager.Instance.Connected;
        // Snapped shut without animation so that the rebuilt view starts closed; this also
        // re-enables toggling.
        if (otherCitiesVisible)
            InstantCloseOther();

        UpdateDisplay();
    }

    public override bool Back()
    {
        // Back is consumed only when the panel is open and no tween is running; false leaves Back
        // to the caller.
        if (canToggle && otherCitiesVisible)
        {
            otherCitiesVisible = false;
            CloseOther();
            return true;
        }
        else
            return false;
    }

    public void ToggleOther()
    {
        if (!canToggle)
            return;

        SoundManager.Instance.PlaySFX("pop");

        // Flipped before the tween starts, so the flag holds the target state during the
        // animation.
        otherCitiesVisible = !otherCitiesVisible;

        if (otherCitiesVisible)
            OpenOther();
        else
            CloseOther();
    }

    void OpenOther()
    {
        canToggle = false;

        Sequence sequence = DOTween.Sequence();
        // Slides the panel up by this app's own rect height; the scroll content switches to the
        // panel only in the callback, once the slide ends.
        sequence.Append(otherCitiesTransform.DOAnchorPosY((transform as RectTransform).rect.height, 0.5f));
        sequence.AppendCallback(OpenTweenCallback);
    }

    void CloseOther()
    {
        // Unlike opening, scrolling goes back to the default content at the start of the close.
        scrollRect.content = defaultTransform;
        canToggle = false;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(otherCitiesTransform.DOAnchorPosY(190f, 0.5f));
        sequence.AppendCallback(CloseTweenCallback);
    }

    void InstantCloseOther()
    {
        otherCitiesVisible = false;

        scrollRect.content = defaultTransform;
        // A zero-duration tween to the same closed position that CloseOther animates to.
        otherCitiesTransform.DOAnchorPosY(190f, 0);

        canToggle = true;
    }

    void OpenTweenCallback()
    {
        canToggle = true;
        scrollRect.content = otherCitiesTransform;
    }

    void CloseTweenCallback()
    {
        canToggle = true;
    }
}

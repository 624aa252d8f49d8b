/*
 * Singleton credits screen: Show fills the content container with one text entry per backer name
 * from the CSV importer, then activates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingCredits : MonoBehaviour {
    private static ScrollingCredits _instance;
    public static ScrollingCredits Instance {
        get {
            return _instance;
        }
    }

    public GameObject panel;
    public Transform content;
    public GameObject backerPrefab;

    private void Awake() {
        _instance = this;
    }

    public void Show() {
        // Entries are added without clearing earlier ones, so calling Show twice lists every
        // backer twice.
        foreach (string backer in CSVImportManager.Instance.ParseUluleBackers()) {
            GameObject entry = GameObject.Instantiate(backerPrefab);
            entry.GetComponent<Text>().text = backer;
            entry.transform.SetParent(content, false);
        }

        panel.SetActive(true);
    }
}

/*
 * Colors two border panels and sets two border images from a per-app table built in Start; SetApp
 * looks an app name up in that table.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BorderFiller : MonoBehaviour
{
    public AppBorderData[] borders;
    public Image[] panels;
    public Image[] images;

	public Dictionary<string, AppBorderData> bordersDictionary = new Dictionary<string, AppBorderData>();

    // Use this for initialization
    void Start()
    {
		foreach(AppBorderData border in borders) {
			// Dictionary.Add throws on a repeated appName, so each entry in borders needs a
			// distinct name.
			bordersDictionary.Add (border.appName, border);
		}
    }

    public void SetApp(string appName)
    {
		AppBorderData border = new AppBorderData ();
		// An unknown app name leaves the border unchanged.
		if (bordersDictionary.TryGetValue (appName, out border)) {
            panels[0].color = border.color;
			panels[1].color = border.color;
			// A border without a sprite hides both images.
			if (border.image == null)
            {
                images[0].enabled = false;
                images[1].enabled = false;
            }
            else
            {
				images[0].sprite = border.image;
				images[1].sprite = border.image;
                images[0].enabled = true;
                images[1].enabled = true;
            }
        }
    }

    [System.Serializable]
    public struct AppBorderData
    {
        public string appName;
        public Sprite image;
        public Color color;
    }
}

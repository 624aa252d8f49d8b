/*
 * Keeps one of several named radio buttons ticked by recoloring their tick images. A click selects
 * its name, raises OnRadioSelected and repaints, while Init sets the starting choice without
 * raising the event.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RadioGroup : MonoBehaviour {
	[Serializable]
	public struct Radio {
		public string name;
		public Image tick;
		public Button button;
	}

	public Radio[] radios;
	public Color defaultColor;
	public Color selectedColor;
	string currentSelected;

    public delegate void RadioSelectedEvent(string name);
    public event RadioSelectedEvent OnRadioSelected;

	void Start() {
		for (int i = 0; i < radios.Length; i++) {
			Radio r = radios[i];
			// The name is copied into a local so each listener keeps its own value.
			string n = r.name;
			r.button.onClick.AddListener(() => {
				Select(n);
			});
		}				
	}

	void Select(string name) {
		currentSelected = name;
        if (OnRadioSelected != null) {
		    OnRadioSelected(currentSelected);
        }
		UpdateDisplay();
	}

	void UpdateDisplay() {
		for (int i = 0; i < radios.Length; i++) {
			// Radios that share a name are ticked together.
			if (radios[i].name == currentSelected) {
				radios[i].tick.color = selectedColor;
			} else {
				radios[i].tick.color = defaultColor;
			}
		}
	}

	public void Init(string name) {
		currentSelected = name;
		UpdateDisplay();
	}
}

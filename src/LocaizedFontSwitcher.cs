using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the label beside it the font listed for the current language; a language not listed
/// keeps the label's font.
/// </summary>
public class LocaizedFontSwitcher : MonoBehaviour {

	public List<LanguageFont> fonts = new List<LanguageFont>();

	[Serializable]
	public class LanguageFont {
		public string language;
		public Font font;
	}

	void Start () {
		Work();
	}

	/// <summary>
	/// Sets the font on every switcher in the scene, after the language changed.
	/// </summary>
	public static void ScanAndWork () {
		foreach (LocaizedFontSwitcher switcher in FindObjectsOfType<LocaizedFontSwitcher>()) {
			switcher.Work();
		}
	}

	void Work () {
		LanguageFont entry = fonts.Find(f => f.language == Localization.instance.currentLanguage);
		if (entry != null) {
			GetComponent<UILabel>().trueTypeFont = entry.font;
		}
	}
}

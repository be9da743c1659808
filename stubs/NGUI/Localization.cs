// Stand-in for the UI library's localisation (Localization, UILocalize), written for this project's scripts.
// The language tables are filled by whoever sets up the game (the example, the tests): languages[language][key].
using System.Collections.Generic;
using UnityEngine;

public class Localization {
	static Localization sInstance;
	public static Localization instance { get { return sInstance ?? (sInstance = new Localization()); } }

	public Dictionary<string, Dictionary<string, string>> languages = new Dictionary<string, Dictionary<string, string>>();

	/// <summary>Kept in PlayerPrefs under "Language"; setting it relocalises every label in the scene.</summary>
	public string currentLanguage {
		get { return PlayerPrefs.GetString("Language", "English"); }
		set {
			if (value == currentLanguage) return;
			PlayerPrefs.SetString("Language", value);
			foreach (UILocalize l in Object.FindObjectsOfType<UILocalize>()) l.Localize();
		}
	}

	/// <summary>The current language's text for key, or the key itself when the table has none.</summary>
	public string Get(string key) {
		Dictionary<string, string> table;
		string text;
		if (key != null && languages.TryGetValue(currentLanguage, out table) && table.TryGetValue(key, out text)) return text;
		return key;
	}
}

/// <summary>Puts the current language's text for key on the UILabel beside it.</summary>
public class UILocalize : MonoBehaviour {
	public string key;
	bool started;

	void Start() {
		started = true;
		Localize();
	}

	void OnEnable() {
		if (started) Localize();
	}

	public void Localize() {
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.instance.Get(key);
	}
}

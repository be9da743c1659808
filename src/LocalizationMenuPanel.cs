/*
 * Language picker: opening shows the selection widget, and choosing a language sets Localization's
 * current language and then calls LocaizedFontSwitcher.ScanAndWork.
 */
using System;
using UnityEngine;

public class LocalizationMenuPanel : MonoBehaviour
{
    public GameObject buttonPrefab;

    public Language[] languages = new Language[0];
    public UIGrid grid;

    public UIPanel selectionWidget;
    
    public UI2DSprite openButtonFlagSprite;

    [Serializable]
    public class Language {
        public string localisationKey;
        public Sprite flag;
    }

    /// <summary>
    /// Assigned in Awake so language buttons can reach the panel; if there are several panels, the
    /// last one to wake wins.
    /// </summary>
    public static LocalizationMenuPanel instance { get; private set; }

    private void Awake() {
        instance = this;
    }
	// Use this for initialization
	void Start ()
	{
    }

    public void OnOpen() {
        selectionWidget.gameObject.SetActive(true);
	}

    public void OnSelectLanguage(string localisationKey) {
        Localization.instance.currentLanguage = localisationKey;
        LocaizedFontSwitcher.ScanAndWork();
    }
}

/*
 * On click, forwards this button's localization key to the shared LocalizationMenuPanel instance.
 */
using UnityEngine;

public class LocalizationSelectLanguageButton : MonoBehaviour
{
    public string localizationKey;
    public UI2DSprite flagSprite;

    public void OnClicked() {
        LocalizationMenuPanel.instance.OnSelectLanguage(localizationKey);
    }
}

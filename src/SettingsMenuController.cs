/*
 * Backs the settings panel toggles for sound effects, music and subtitles; each one flips a
 * setting and enables or disables its checkbox sprite. Music and subtitles persist in PlayerPrefs,
 * while sound effects use NGUITools.soundVolume. The other buttons save and open the credits
 * scene, open the website, and raise onBackButtonPressed for the pause menu.
 */
using UnityEngine;
using System;

public class SettingsMenuController : MonoBehaviour
{
	public const string soundEffectsEnabledKey = "Sound";
    public const string musicEnabledKey = "MusicEnabled";
	public const string subtitlesEnabledKey = "SubtitlesEnabled";
    public event Action onBackButtonPressed;
    private const string websiteURL = "www.adventure-game.example";
	public UI2DSprite soundEffectsCheckbox;
    public UI2DSprite musicCheckbox;
	public UI2DSprite subtitlesCheckbox;
    
	private void Awake()
	{
		// Each toggle runs twice, which leaves the setting as it was but makes the checkbox match
		// it. For example, at volume 0 the first call sets 1 and the second sets 0 again with the
		// checkbox off.
		SoundEffectsButtonPressed();
		SoundEffectsButtonPressed();
        MusicButtonPressed();
        MusicButtonPressed();
    }
	private void Start()
	{
		// The same double toggle also pushes the saved subtitles value into DialogueManager when
		// it exists.
		SubtitlesButtonPressed();
		SubtitlesButtonPressed();
	}
    public void SoundEffectsButtonPressed()
    {
		if(NGUITools.soundVolume > 0f)
		{
			NGUITools.soundVolume = 0f;
			soundEffectsCheckbox.enabled = false;
		}
		else
		{
			NGUITools.soundVolume = 1f;
			soundEffectsCheckbox.enabled = true;
		}
    }
    public void CreditsButtonPressed()
    {
		// Saves and tears down the serialisation objects before the credits scene loads, the same
		// order that Quit uses.
		if (SaveGameInfoHandler.instance != null)
		{
			SaveGameInfoHandler.instance.SerialiseAndDestroy();
		}
		if (SerialisationManager.instance != null)
		{
			SerialisationManager.instance.Save();
			Destroy(SerialisationManager.instance.gameObject);
		}

		LevelLoadManager.LoadLevel("CreditsMenu", false);
    }
    public void MusicButtonPressed()
    {
        // Music counts as on when no value is saved.
        if (PlayerPrefs.GetInt(musicEnabledKey, 1) == 1)
        {
            PlayerPrefs.SetInt(musicEnabledKey, 0);
            musicCheckbox.enabled = false;
            MusicPlayer.musicEnabled = false;
        }
        else
        {
            PlayerPrefs.SetInt(musicEnabledKey, 1);
            musicCheckbox.enabled = true;
            MusicPlayer.musicEnabled = true;
        }
    }
	public void SubtitlesButtonPressed()
	{
		// Subtitles count as off when no value is saved.
		if(PlayerPrefs.GetInt(subtitlesEnabledKey, 0) == 1)
		{
			if(DialogueManager.instance != null)
			{
				DialogueManager.instance.SubtitlesEnabled = false;
			}
			PlayerPrefs.SetInt (subtitlesEnabledKey, 0);
			subtitlesCheckbox.enabled = false;
		}
		else
		{
			if(DialogueManager.instance != null)
			{
				DialogueManager.instance.SubtitlesEnabled = true;
			}
			PlayerPrefs.SetInt(subtitlesEnabledKey, 1);
			subtitlesCheckbox.enabled = true;
		}
	}
	public void WebsiteButtonPressed()
	{
		Application.OpenURL(websiteURL);
	}
    public void BackButtonPressed()
    {
        if (onBackButtonPressed != null)
            onBackButtonPressed();
    }
}

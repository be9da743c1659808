/*
 * Drives the save-slot panel in either load or new-game mode. OnEnable labels each slot button
 * from SaveGameInfoHandler.instance.saveGameInfos, where progress < 0 marks an unused slot. In
 * load mode a press loads that slot by name. In new-game mode an empty slot starts at once, while
 * a used slot first shows an overwrite dialogue; the slot index is remembered for OnOverrideYes.
 * The back button is exposed as an event for a parent controller.
 */
using System;
using UnityEngine;

public class LoadMenuPanel : MonoBehaviour
{
    public UIWidget buttons;
    public UIWidget overrideDialogue;

    public UIWidget[] saveGameButtons;

    public event Action onBackButtonPressed;


    public string unusedSaveGameLocalisationKey = "UnusedSaveGame";
    

    public enum Mode {
        NewGame, LoadGame
    }

    /// <summary>
    /// Call SetupForLoad or SetupForNewGame before enabling the panel, because OnEnable reads mode
    /// to decide which buttons are enabled.
    /// </summary>
    public Mode mode = Mode.LoadGame;

    public void SetupForLoad() {
        mode = Mode.LoadGame;
    }

    public void SetupForNewGame() {
        mode = Mode.NewGame;
    }


    private void OnEnable() {
        // Without a handler instance the buttons keep whatever state they had.
        if (SaveGameInfoHandler.instance == null) {
            return;
        }

        // Uses the same index into saveGameInfos as into saveGameButtons, so saveGameInfos needs
        // at least as many entries as there are buttons.
        for (int i = 0; i < saveGameButtons.Length; i++)
        {
            SaveGameInfoHandler.SaveGameInfo info = SaveGameInfoHandler.instance.saveGameInfos [i];
            UIWidget saveGameText = saveGameButtons [i];
            UIButton b = saveGameText.GetComponent<UIButton>();
            // Unused slots are disabled only in load mode; in new-game mode every slot can be
            // pressed.
            if (mode == Mode.LoadGame && info.progress < 0) {
                b.isEnabled = false;
            }
            else
            {
                b.isEnabled = true;
            }
            
            // Each button needs a child named "SceneName" with a UILocalize component; it shows
            // the last level's key or the unused-slot key.
            UILocalize sceneNameLocalise = saveGameText.transform.Find ("SceneName").GetComponent<UILocalize> ();
            if (info.progress < 0) {
                sceneNameLocalise.key = unusedSaveGameLocalisationKey;
            }
            else
            {
                sceneNameLocalise.key = info.lastLevel;
            }
            
            sceneNameLocalise.Localize ();
        }

        // Resets the panel to the slot list with the dialogue hidden, so reopening it after a
        // cancelled overwrite starts clean.
        buttons.gameObject.SetActive(true);
        overrideDialogue.gameObject.SetActive(false);
    }

    public void Button1Pressed() {
        OnButtonPressed(0);
    }

    public void Button2Pressed() {
        OnButtonPressed(1);
    }
    
    public void Button3Pressed() {
        OnButtonPressed(2);
    }
    
    /// <summary>
    /// The index is 0, 1 or 2 and comes from the three button handlers.
    /// </summary>
    private void OnButtonPressed(int index) {
        if (mode == Mode.LoadGame) {
            SaveGameInfoHandler.instance.LoadGame (SaveGameInfoHandler.instance.saveGameInfos[index].name);
        } else if (mode == Mode.NewGame) {
            newSaveGameIndex = index;
            // A slot with progress >= 0 is in use, so confirmation is required before it is reset.
            if (SaveGameInfoHandler.instance.saveGameInfos[index].progress >= 0) {
                buttons.gameObject.SetActive(false);
                overrideDialogue.gameObject.SetActive(true);
            } else {
                ResetAndLoadNewGame();
            }
        }
    }

    public void OnOverrideNo() {
        buttons.gameObject.SetActive(true);
        overrideDialogue.gameObject.SetActive(false);
    }

    public void OnBackButtonPressed() {
        if (onBackButtonPressed != null) {
            onBackButtonPressed();
        }
    }

    public void OnOverrideYes() {
        ResetAndLoadNewGame();
    }

    private void ResetAndLoadNewGame() {
        SaveGameInfoHandler.instance.ResetAndLoadNewGame(newSaveGameIndex);
    }

    /// <summary>
    /// Stays -1 until a new-game slot is chosen; OnOverrideYes relies on the dialogue only being
    /// shown after OnButtonPressed has set this field.
    /// </summary>
    private int newSaveGameIndex = -1;
}

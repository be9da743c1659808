/*
 * Keeps the list of save slots (name, progress, last level and last used time) in PlayerPrefs as
 * one string, and loads games from it. Awake deserialises the list, or creates four fresh slots
 * when none is stored, then applies any pending ResetSaveGameMessage. Resetting a slot empties the
 * PlayerPrefs entry stored under the slot's name and replaces its info with progress -1 at the
 * start scene. Serialise writes the list back on quit, on pause or from SerialiseAndDestroy, but
 * only after hasBeenUsed is set by loading a game or by handling a reset message.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SaveGameInfoHandler : MonoBehaviour
{
    /// <summary>
    /// One slot entry. New and reset slots get progress -1 and the start scene as their last level.
    /// </summary>
    public class SaveGameInfo
    {
        public string name;
        public float progress;
        public string lastLevel;
        public DateTime lastUsed;

        public SaveGameInfo(string name, float progress, string lastLevel, DateTime lastUsed)
        {
            this.name = name;
            this.progress = progress;
            this.lastLevel = lastLevel;
            this.lastUsed = lastUsed;
        }
    }

    private const string saveGameCountKey = "saveGameCount";
    private const string newSaveGameName = "UnusedSaveGame";
    private const string saveGameInfosKey = "SaveGameInfos";
    public const int creditsSaveGameIndex = 3;
    private const int saveGamesCount = 4;
    public string startSceneName = "BertramWifeRoom";

    public const string currentSaveGameInfoNameKey = "";

    /// <summary>
    /// tokenSeperator joins a slot's four fields and infoSeperator joins slots. For example, two
    /// slots are stored as "A#0.5#Level#time|B#-1#Level#time".
    /// </summary>
    protected char tokenSeperator = '#';
    private const char infoSeperator = '|';

    /// <summary>
    /// Stays false until a game is loaded or a slot is reset, so quitting from a menu otherwise
    /// never overwrites the stored slot list.
    /// </summary>
    private bool hasBeenUsed = false;

    public static SaveGameInfoHandler instance {
        get;
        private set;
    }
    public List<SaveGameInfo> saveGameInfos {
        get;
        private set;
    }
    /// <summary>
    /// Null until a game is loaded, or until a slot is found by name during deserialising. The
    /// currentLoadedLevel and currentProgress setters dereference it, so they need a loaded game.
    /// </summary>
    private SaveGameInfo currentLoadedGame {
        get;
        set;
    }
    public bool hasCurrentSaveGame {
        get { return currentLoadedGame != null; }
    }
    public string currentLoadedLevel {
        set { currentLoadedGame.lastLevel = value; }
    }
    public float currentProgress {
        set { currentLoadedGame.progress = value; }
    }


    void Awake() {
        instance = this;
        saveGameInfos = new List<SaveGameInfo>();
        // The list is built before the reset message is handled, because ResetSaveGame looks up
        // the slot in it.
        Deserialise();

        DontDestroyOnLoad(gameObject);

        ResetSaveGameMessage message = ResetSaveGameMessage.GetMessage();
        if (message != null) {
            // The message holds SerialisationManager's current save key. It is used here as a slot
            // name, so that key must match an existing slot's name.
            ResetSaveGame( message.saveGameKey );
            Destroy(message.gameObject);
            // Clearing the stored current save name makes HasDefaultSaveGame return false
            // afterwards.
            PlayerPrefs.SetString(PlayerPrefKeys.currentSaveGameName, string.Empty);
            // The reset slot list is stored at the next Serialise.
            hasBeenUsed = true;
        }
    }

    public void ResetSaveGame(int index) {
        SaveGameInfo info = saveGameInfos[index];
        // A new info object replaces the old one. The check below compares against the old object,
        // which is still in the list, so a loaded slot's reference follows the replacement.
        info = new SaveGameInfo(info.name, -1f, startSceneName, DateTime.Now);
        // Empties the PlayerPrefs value stored under the slot's name. This is the same key
        // SerialisationManager reads its data from when that name is its current save key.
        PlayerPrefs.SetString(info.name, string.Empty);
        if (currentLoadedGame == saveGameInfos[index]) {
            currentLoadedGame = info;
        }
        saveGameInfos[index] = info;
    }

    public void ResetSaveGame(string name) {
        SaveGameInfo info = new SaveGameInfo( name, -1f, startSceneName, DateTime.Now );
        PlayerPrefs.SetString(info.name, string.Empty);
        // The name must be in the list, because FindIndex gives -1 otherwise and the indexer below
        // would throw.
        int index = saveGameInfos.FindIndex((SaveGameInfo s) => {
            return s.name == name;
        } );
        // This overload matches the current game by name, while the int overload matches it by
        // reference.
        if (currentLoadedGame != null && currentLoadedGame.name == name) {
            currentLoadedGame = info;
        }
        saveGameInfos[index] = info;
    }

    public void ResetAndLoadNewGame(int index) {
        // Slot names are newSaveGameName followed by the index, the same scheme SetupNewSaveGames
        // uses. For example, index 2 gives "UnusedSaveGame2".
        string name = newSaveGameName + index;
        ResetSaveGame(name);
        LoadGame(name);
    }

    public static bool HasDefaultSaveGame() {
        // True when PlayerPrefs holds a non-empty current save name. LoadGame sets it, and Awake
        // clears it after a reset.
        return !string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefKeys.currentSaveGameName));
    }

    public void SetupNewSaveGames() {
        // Creates saveGamesCount slots, indices 0 to 3, all with progress -1 and the start scene.
        for (int index = 0; index < saveGamesCount; index++) {
            string name = newSaveGameName + index;
            SaveGameInfo info = new SaveGameInfo( name, -1f, startSceneName, DateTime.Now );
            saveGameInfos.Add(info);
        }
    }

    public void SerialiseAndDestroy() {
        Serialise();
        Destroy(gameObject);
    }

    void OnApplicationQuit() {
        Serialise();
    }

    /// <summary>
    /// Saving on pause as well as on quit covers platforms that suspend the app rather than
    /// quitting it.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            Serialise();
        }
    }

    private void Deserialise() {
        string data = PlayerPrefs.GetString(saveGameInfosKey, string.Empty);
        // A missing or empty stored list means no slots were ever saved, so fresh ones are created
        // instead.
        if (string.IsNullOrEmpty(data)) {
            SetupNewSaveGames();
            return;
        }
        string[] infos = data.Split(infoSeperator);

        foreach (string serialisedInfo in infos) {
            // Each entry must have four '#'-separated fields. Progress and time are parsed with
            // the invariant culture to match how Serialise writes them.
            string[] tokens = serialisedInfo.Split(tokenSeperator);
            string name = tokens[0];
            float progress = float.Parse(tokens[1], CultureInfo.InvariantCulture);
            string lastLevel = tokens[2];
            DateTime lastUsed = DateTime.Parse(tokens[3], CultureInfo.InvariantCulture);
            SaveGameInfo info = new SaveGameInfo(name, progress, lastLevel, lastUsed);
            saveGameInfos.Add(info);
        }

        if (PlayerPrefs.HasKey(currentSaveGameInfoNameKey)) {
            string currentSaveGameName = PlayerPrefs.GetString(currentSaveGameInfoNameKey);
            // Find gives null when no slot has the stored name, which leaves no current game.
            currentLoadedGame = saveGameInfos.Find((SaveGameInfo info) => {
                return info.name == currentSaveGameName;
            } );
        }
    }

    private void Serialise() {
        if (hasBeenUsed == false) {
            return;
        }
        StringBuilder builder = new StringBuilder();
        foreach(SaveGameInfo info in saveGameInfos) {
            builder.Append(info.name);
            builder.Append(tokenSeperator);
            builder.Append(info.progress.ToString(CultureInfo.InvariantCulture));
            builder.Append(tokenSeperator);
            builder.Append(info.lastLevel);
            builder.Append(tokenSeperator);
            builder.Append(info.lastUsed.ToString(CultureInfo.InvariantCulture));
            builder.Append(infoSeperator);
        }
        // Removes the trailing infoSeperator, so the stored string splits back into exactly one
        // part per slot.
        if (builder.Length > 0) {
            builder.Remove(builder.Length - 1, 1);
        }
        PlayerPrefs.SetString(saveGameInfosKey,builder.ToString());
        // The current slot name is written only when a game is loaded.
        if (currentLoadedGame != null) {
            PlayerPrefs.SetString(currentSaveGameInfoNameKey, currentLoadedGame.name);
        }
    }

    public void LoadCurrentGame() {
        // Requires a loaded game, because currentLoadedGame is dereferenced.
        LoadGame(currentLoadedGame.name);
    }

    public void LoadGame(string name) {
        // Setting hasBeenUsed lets the next Serialise write the list.
        hasBeenUsed = true;
        SaveGameInfo info =  saveGameInfos.Find(delegate(SaveGameInfo obj) {
            return obj.name == name;
        });
        // An unknown name keeps the previous current game, and that game's last level is loaded
        // below.
        if (info != null) {
            currentLoadedGame = info;
            PlayerPrefs.SetString(PlayerPrefKeys.currentSaveGameName, currentLoadedGame.name);
        }
        LevelLoadManager.LoadLevel(currentLoadedGame.lastLevel, false);
    }
}

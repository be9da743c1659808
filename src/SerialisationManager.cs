/*
 * Holds saved component state as a dictionary of keys and strings, stored in PlayerPrefs under the
 * current save key. Load reads the last active save key and splits its string on '|' into
 * alternating key and value parts. SerialisationBehaviour components read their values through
 * GetSaveString. Save asks every SerialisationBehaviour in the scene for its string, merges the
 * strings into the dictionary and writes everything back, but only after GetSaveString has been
 * called at least once.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Globalization;

public class SerialisationManager : MonoBehaviour {

    public static SerialisationManager instance { get; private set; }
    public const string lastActiveSaveGameKey = "currentSaveGame";
    private const string defaultSaveGameName = "saveGameDefault";
    private const char separator = '|';

    public string currentSaveGameKey { get; private set; }
    private bool hasBeenUsed = false;
    private string sceneEntryName;
    private Dictionary<string, string> serialisedData = new Dictionary<string, string>();

    public void Awake(){
        // Only the first instance is kept and persists across scenes. Later copies destroy
        // themselves, so the data already loaded is kept.
        if(instance == null) {
            instance = this;
            DontDestroyOnLoad(this);
            Load();
        }
        else {
            Destroy(gameObject);
        }
    }

    private void Load () {
        currentSaveGameKey = PlayerPrefs.GetString(lastActiveSaveGameKey, defaultSaveGameName);
        Debug.Log("Loading save game " + currentSaveGameKey);
        // The stored format is "key|value|key|value", so neither keys nor values may contain '|'.
        string concattedData = PlayerPrefs.GetString(currentSaveGameKey, string.Empty);
        string[] serialisedDataBits = concattedData.Split(separator);
        //if it is empty
        if(serialisedDataBits.Length <= 1) {
            return;
        }
        for (int index = 0; index < serialisedDataBits.Length; index+=2) {
            serialisedData[serialisedDataBits[index]] = serialisedDataBits[index+1];
        }

        
    }

    void OnApplicationQuit() {
        Save();
    }

    void OnApplicationPause() {
        Save();
    }

    public void Save() {
        //To ensure the data that was serialised is possibly not wiped when saving
        if(hasBeenUsed == false) {
            return;
        }
        // Only behaviours present in the loaded scene are refreshed. Entries from other scenes
        // stay in the dictionary and are written back unchanged.
        SerialisationBehaviour[] behaviours = FindObjectsOfType<SerialisationBehaviour>();
        foreach(SerialisationBehaviour behaviour in behaviours) {
            //The keys needs to be redone as some objects may create the guid at runtime
            
            string key = behaviour.serialisationGuid;
            serialisedData[key] = behaviour.GetSerialisedString();
        }

        StringBuilder dataBuilder = new StringBuilder();
        foreach(KeyValuePair<string,string> pair in serialisedData) {
            dataBuilder.Append(pair.Key.ToString(CultureInfo.InvariantCulture));
            dataBuilder.Append(separator);
            dataBuilder.Append(pair.Value);
            dataBuilder.Append(separator);
        }
        if(dataBuilder.Length > 0) {
            // Removes the trailing separator. For example, entries a=1 and b=2 are stored as
            // "a|1|b|2".
            dataBuilder.Remove(dataBuilder.Length - 1, 1);
        }
        // Records which save key Load should read at the next launch.
        PlayerPrefs.SetString(lastActiveSaveGameKey, currentSaveGameKey);
        PlayerPrefs.SetString(currentSaveGameKey, dataBuilder.ToString());
        PlayerPrefs.Save();

    }

    public bool GetSaveString(string identifier, out string value) {
        // Any read, whether or not the key exists, marks the manager as used.
        hasBeenUsed = true;
        value = string.Empty;
        if(serialisedData.ContainsKey(identifier) == false)
            return false;
        value = serialisedData[identifier];
        return true;
    }
}

/*
 * Carries the current save-game key across a scene load in an object that survives the load.
 * SaveGameInfoHandler's Awake picks up this object, resets that slot and destroys the object.
 */
using UnityEngine;

public class ResetSaveGameMessage : MonoBehaviour {

    /// <summary>
    /// Holds the last message created, or null; GetMessage returns it.
    /// </summary>
    private static ResetSaveGameMessage message;

    public string saveGameKey { get; private set; }

    public static ResetSaveGameMessage GetMessage() {
        return message;
    }

    public static void CreateMessage() {
        GameObject obj = new GameObject(typeof(ResetSaveGameMessage).ToString());
        message = obj.AddComponent<ResetSaveGameMessage>();
        message.saveGameKey = SerialisationManager.instance.currentSaveGameKey;
        // Keeps the object alive through the next scene load so the handler can find it.
        DontDestroyOnLoad(obj);
    }

}

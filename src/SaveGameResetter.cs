/*
 * Queues a reset of the current save through ResetSaveGameMessage, but only when a save game is
 * loaded.
 */
using UnityEngine;

public class SaveGameResetter : MonoBehaviour {

	public void CreateMessage () {
        if(SaveGameInfoHandler.instance.hasCurrentSaveGame)
            ResetSaveGameMessage.CreateMessage();
    }
}

/*
 * Sets the first save slot's last level to sceneName, then loads the save named by a fixed string.
 */
using UnityEngine;

public class OnClickGoToScene : MonoBehaviour {

	public string sceneName;

	public void GoToScene () {
		SaveGameInfoHandler.instance.saveGameInfos[0].lastLevel = sceneName;
		SaveGameInfoHandler.instance.LoadGame("UnusedSaveGame0");
	}

}

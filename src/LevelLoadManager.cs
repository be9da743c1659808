using UnityEngine;
using System.Collections;

/// <summary>
/// Changes level behind the iris: closes it over a screen point, saves the scene's state and
/// the slot's level, loads the level and opens the iris there.
/// </summary>
public static class LevelLoadManager {

	const string irisPrefabName = "LoadSceneIris";
	static LoadSceneIris runningIris;

	public static void LoadLevel(string name, bool hideIris) {
		LoadLevel(name, new Vector2(Screen.width, Screen.height) * 0.5f, hideIris);
	}

	public static void LoadLevel(string name, Vector2 screenPosition, bool hideIris) {
		// A level already loading behind the iris is not loaded a second time.
		if (runningIris != null) {
			return;
		}
		GameObject irisAsset = hideIris ? null : Resources.Load<GameObject>(irisPrefabName);
		LoadSceneIris irisPrefab = irisAsset != null ? irisAsset.GetComponent<LoadSceneIris>() : null;
		// Without an iris asset the level loads at once, as with a hidden iris.
		if (irisPrefab == null) {
			SaveAndLoad(name);
			return;
		}
		runningIris = (LoadSceneIris)Object.Instantiate(irisPrefab);
		runningIris.SetPosition(screenPosition);
		runningIris.StartCoroutine(LoadBehindIris(runningIris, name));
	}

	static IEnumerator LoadBehindIris(LoadSceneIris iris, string name) {
		while (iris.animating) {
			yield return null;
		}
		SaveAndLoad(name);
		// The level is built at the end of this frame; the iris opens in the next.
		yield return null;
		iris.Open();
	}

	static void SaveAndLoad(string name) {
		SerialisationManager serialisation = SerialisationManager.instance;
		if (serialisation != null) {
			string activeSave = PlayerPrefs.GetString(PlayerPrefKeys.currentSaveGameName, serialisation.currentSaveGameKey);
			serialisation.Save();
			// Another slot was loaded: the next level's manager reads that save instead.
			if (activeSave != serialisation.currentSaveGameKey) {
				PlayerPrefs.SetString(PlayerPrefKeys.currentSaveGameName, activeSave);
				Object.Destroy(serialisation.gameObject);
			}
		}
		if (SaveGameInfoHandler.instance != null && SaveGameInfoHandler.instance.hasCurrentSaveGame) {
			SaveGameInfoHandler.instance.currentLoadedLevel = name;
			SaveGameInfoHandler.instance.currentProgress = 0;
		}
		Application.LoadLevel(name);
	}
}

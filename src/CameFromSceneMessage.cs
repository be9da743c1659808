using UnityEngine;

/// <summary>
/// Carries the level being left and the character walking out across a scene load;
/// CharacterManager in the next level consumes it.
/// </summary>
public class CameFromSceneMessage : MonoBehaviour {

	public string sceneName { get; private set; }
	public string activeCharacterName { get; private set; }

	static CameFromSceneMessage message;

	public static void CreateMessage(string activeCharacterName) {
		GameObject go = new GameObject("CameFromSceneMessage");
		message = go.AddComponent<CameFromSceneMessage>();
		message.sceneName = Application.loadedLevelName;
		message.activeCharacterName = activeCharacterName;
		DontDestroyOnLoad(go);
	}

	public static CameFromSceneMessage GetMessage() {
		return message;
	}
}

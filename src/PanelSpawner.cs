using UnityEngine;

/// <summary>
/// Instantiates the panel prefab as a child on Awake.
/// </summary>
public class PanelSpawner : MonoBehaviour {

	public UIPanel panelToSpawn;

	// Use this for initialization
	void Awake () {
		NGUITools.AddChild(gameObject, panelToSpawn.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

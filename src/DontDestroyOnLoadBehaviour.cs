using UnityEngine;

public class DontDestroyOnLoadBehaviour : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Persists across scene loads; this only works on a root object.
		DontDestroyOnLoad(gameObject);
	}
}

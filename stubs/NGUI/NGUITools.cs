// Stand-in for the UI library's helper functions (NGUITools), written for this project's scripts.
using UnityEngine;

public static class NGUITools {
	static AudioSource soundSource;

	/// <summary>The interface's sound volume, kept in PlayerPrefs under "Sound" (1 when none is stored).</summary>
	public static float soundVolume {
		get { return PlayerPrefs.GetFloat("Sound", 1f); }
		set { PlayerPrefs.SetFloat("Sound", value); }
	}

	public static GameObject AddChild(GameObject parent) {
		return Attach(parent, new GameObject());
	}

	/// <summary>A clone of prefab under parent, on parent's layer, with its local transform reset.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefab.name;
		return Attach(parent, go);
	}

	static GameObject Attach(GameObject parent, GameObject go) {
		if (parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Plays clip on the interface's own audio source, scaled by soundVolume; nothing plays when muted.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f) {
		volume *= soundVolume;
		if (clip == null || volume <= 0.01f) return null;
		if (soundSource == null) {
			GameObject go = new GameObject("UI Sound");
			Object.DontDestroyOnLoad(go);
			soundSource = go.AddComponent<AudioSource>();
		}
		soundSource.clip = clip;
		soundSource.volume = volume;
		soundSource.pitch = pitch;
		soundSource.Play();
		return soundSource;
	}
}

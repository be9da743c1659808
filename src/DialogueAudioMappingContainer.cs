using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset mapping localisation keys to the voice clips that speak them.
/// </summary>
public class DialogueAudioMappingContainer : ScriptableObject {

	public List<Mapping> mappings = new List<Mapping>();

	[Serializable]
	public class Mapping {
		public string localisationKey;
		public AudioClip clip;
	}

	public bool HasLocalisationKey (string key) {
		return mappings.Exists(m => m.localisationKey == key);
	}

	public AudioClip GetClip (string key) {
		return mappings.Find(m => m.localisationKey == key).clip;
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Plays one looping track per mood. It carries on into the next level while that level starts
/// with the same track; otherwise the level's own controller takes over. Quieter while any duck
/// token is held.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class MusicController : MonoBehaviour {

	[Serializable]
	public class Mood {
		public string name;
		public AudioClip clip;
	}

	public List<Mood> moods = new List<Mood>();
	public string startMood;
	public float volume = 1f;
	public float duckedVolume = 0.3f;

	public static MusicController playingInstance { get; private set; }

	AudioSource source;
	Mood currentMood;
	TokenCounter duckTokens = new TokenCounter();

	void Awake() {
		source = audio;
		Mood start = moods.Find(m => m.name == startMood);
		if (playingInstance != null) {
			if (start != null && playingInstance.source.clip == start.clip) {
				Destroy(this);
				return;
			}
			Destroy(playingInstance.gameObject);
		}
		playingInstance = this;
		DontDestroyOnLoad(gameObject);
		source.loop = true;
		ChangeMood(startMood);
	}

	void Update() {
		source.volume = MusicPlayer.musicEnabled ? (duckTokens.Empty ? volume : duckedVolume) : 0;
	}

	public void ChangeMood(string name) {
		Mood mood = moods.Find(m => m.name == name);
		if (mood == null || mood == currentMood) {
			return;
		}
		currentMood = mood;
		source.clip = mood.clip;
		source.Play();
	}

	public TokenCounter.Token AddDuckToken() {
		return duckTokens.AddToken();
	}

	public void RemoveDuckToken(TokenCounter.Token token) {
		duckTokens.RemoveToken(token);
	}
}

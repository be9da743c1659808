/*
 * Lends AudioPlayers from two shared static lists, free and busy. GetAudioPlayer reuses a free
 * player of the asked category, else creates one while fewer than playersPerCategory of that
 * category are busy, else refuses; ReleaseAudio moves a busy player back to the free list, and
 * PlayAudio plays only when a player is lent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out AudioPlayers by category, at most playersPerCategory busy at once. Players belong to
/// the loaded level and go with it.
/// </summary>
public static class AudioPool {

	public const int playersPerCategory = 16;

	static List<AudioPlayer> freePlayers = new List<AudioPlayer>();
	static List<AudioPlayer> busyPlayers = new List<AudioPlayer>();

	public static bool GetAudioPlayer(out AudioPlayer player, string category = "Default") {
		// Players destroyed with their level compare equal to null in Unity, so they are pruned
		// before the search and the busy count.
		freePlayers.RemoveAll(p => p == null);
		busyPlayers.RemoveAll(p => p == null);
		player = freePlayers.Find(p => p.categoryName == category);
		if (player != null) {
			freePlayers.Remove(player);
		}
		else if (busyPlayers.FindAll(p => p.categoryName == category).Count < playersPerCategory) {
			player = new GameObject("AudioPlayer " + category).AddComponent<AudioPlayer>();
			player.categoryName = category;
		}
		else {
			return false;
		}
		busyPlayers.Add(player);
		return true;
	}

	public static void ReleaseAudio(AudioPlayer player) {
		if (busyPlayers.Remove(player)) {
			freePlayers.Add(player);
		}
	}

	public static void PlayAudio(AudioClip clip, Vector3 position, float volume, float pitch, string category = "Default") {
		AudioPlayer player;
		if (GetAudioPlayer(out player, category)) {
			player.transform.position = position;
			player.Play(clip, volume, pitch);
		}
	}
}

/*
 * Plays a random clip from clipsToPlay at a random pitch and volume within the min/max ranges. It
 * uses an AudioPlayer borrowed from AudioPool's Default category and moved to this position. Each
 * borrowed player stays in players until WaitThenReleasePlayer releases it after clip length over
 * pitch. Stop releases every tracked player and cancels a pending loop, and isPlaying and
 * playbackTime are serialised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundSource : SerialisationBehaviour {

	public AudioClip[] clipsToPlay;

	[Range (0.5f, 1.5f)]
	public float minPitch = 1f;

	[Range (0.5f, 1.5f)]
	public float maxPitch = 1f;

	[Range (0f, 1f)]
	public float minVolume = 1f;

	[Range (0f, 1f)]
	public float maxVolume = 1f;

	public float spread = 30;

	public bool playOnAwake;

	public bool loop;

	private AudioPlayer lastActivePlayer;

	public bool dontSerialise;

	//Playback related
	public bool isPlaying {
		get;
		private set;
	}

	public float playbackTime {
		get;
		private set;
	}

	//(used to track which Audio Players this Source has open)
	List<AudioPlayer> players = new List<AudioPlayer> ();

	void Start()
	{
		isPlaying = false;
		playbackTime = 0;
		if (!dontSerialise) {
			base.Start ();
		}

		// isPlaying was reset just above, so it can only be true here if base.Start changed it.
		if (isPlaying) {
			Play ();
        }
        else if (playOnAwake) {
            Play();
        }
	}

    void OnDrawGizmosSelected()
    {
		Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, spread);
    }

    public void Play(){
		AudioClip clipToPlay = GetClipToPlay ();
		float pitch = Random.Range (minPitch, maxPitch);
		float volume = Random.Range (minVolume, maxVolume);

		AudioPlayer player;
		if (AudioPool.GetAudioPlayer (out player, "Default")) {

			player.transform.position = transform.position;

            isPlaying = true;

			player.source.spread = spread;
			player.source.time = playbackTime;
			playbackTime = 0;
			// Release is handled by this class, through WaitThenReleasePlayer and Stop, not by the
			// player.
			player.PlayWithoutRelease(clipToPlay, volume, pitch);
            lastActivePlayer = player;

			StartCoroutine (WaitThenReleasePlayer (player));

			if(loop){
				// For example, a 3 s clip at pitch 1.5 replays every 2 s, each time with a new
				// clip, pitch, volume and player.
				Invoke("Play", clipToPlay.length / pitch);
			}
		} else {
			Debug.LogError ("TRYING TO PLAY MORE AUDIO THAN THE AUDIO POOL CAN HANLDE");
		}
	}

	IEnumerator WaitThenReleasePlayer (AudioPlayer player)
	{
		players.Add (player);
		yield return new WaitForSeconds (player.source.clip.length / player.source.pitch);
		players.Remove (player);
		player.Release ();
	}

	public void Stop(){
		if (!isPlaying) {
			return;
		}
		isPlaying = false;
		StopAllCoroutines ();
		foreach (AudioPlayer player in players) {
			player.Release ();
		}
		players.Clear ();

		CancelInvoke ("Play");
	}

	AudioClip GetClipToPlay(){
		// Integer Random.Range excludes the upper bound, so each index is valid; clipsToPlay must
		// not be empty.
		return clipsToPlay [Random.Range (0, clipsToPlay.Length)];
	}

	protected override void DeserialiseTokens (string[] tokens)
	{
		isPlaying = SerialisationUtility.DeserialiseBool (tokens [0]);
		playbackTime = SerialisationUtility.DeserialiseFloat (tokens [1]);
	}

	public override string GetSerialisedString ()
	{
		// Saves the newest player's live time; once no tracked player remains, the sound counts as
		// stopped.
		if (lastActivePlayer != null) {
			playbackTime = lastActivePlayer.source.time;
		}
		if (players.Count == 0) {
			isPlaying = false;
		}
		string serial = SerialisationUtility.Serialise (isPlaying);
		serial += serialisationSeparator;
		serial += SerialisationUtility.Serialise (playbackTime);
		return serial;
	}

	public override bool IsSingleInstance {
		get {
			return false;
		}
	}
}

/*
 * Plays chase sounds from named categories, one clip at a time per category, through a pooled
 * audio player that follows an anchor transform. A category is marked playing when its clip
 * starts, and a coroutine frees it once the player's source stops, so requests in between are
 * ignored. Clips cycle in order, and each volume is random within the category's range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChaseAudioContainer : MonoBehaviour
{
	[System.Serializable]
	public class Category
	{
		public string name;
		int playbackCounter;
		public bool isPlaying { get; set; }
		
		public AudioClip[] clips;
		
		[Range(0.0f, 1.0f)]
		public float minVolume = 0.4f;
		[Range(0.0f, 1.0f)]
		public float maxVolume = 0.7f;
		
		public AudioClip GetClipSequential ()
		{
			// The counter increments before use, so with three clips the first call returns
			// clips[1], then clips[2], then clips[0].
			playbackCounter++;
			return clips[playbackCounter % clips.Length];
		}
	}
	
	public List<Category> categories = new List<Category>();
	public static ChaseAudioContainer instance { get; private set; }
	
	void Awake ()
	{
		// Awake sets the static instance, so the last container to wake replaces any earlier one.
		instance = this;	
		
		foreach (Category category in categories) {
			category.isPlaying = false;
		}		
	}
	
	AudioClip GetSequentialClip (string categoryName)
	{
		return categories.Find (c => c.name == categoryName).GetClipSequential();
	}
	
	public void PlaySoundFromCategory (string categoryName, Transform anchor)
	{
		Category category = categories.Find (c => c.name == categoryName);
		
		if (category.isPlaying) {
			return;	
		}
		
		AudioPlayer audioPlayer;
		// Without a free pooled player nothing plays, and the category stays free.
		if (AudioPool.GetAudioPlayer(out audioPlayer, "Default")) {
			category.isPlaying = true;
			AudioClip clip = GetSequentialClip (categoryName);
			
			float volume = Random.Range (category.minVolume, category.maxVolume);
			audioPlayer.Play (clip, volume, 1.0f);
			StartCoroutine (WhilePlayingPositionAudioPlayer (category, anchor, audioPlayer));			
		}
	}
	
	IEnumerator WhilePlayingPositionAudioPlayer (Category category, Transform anchor, AudioPlayer player)
	{
		// Each frame moves the player onto the anchor until its source stops playing, then frees
		// the category for the next request.
		Transform playerTransform = player.transform;
		while (player.audio.isPlaying) {
			playerTransform.position = anchor.position;
			yield return 0;
		}
		
		category.isPlaying = false;
	}
}

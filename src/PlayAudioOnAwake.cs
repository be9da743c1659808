/*
 * On Start, plays clip once at this position through AudioPool's Default category.
 */
using UnityEngine;

public class PlayAudioOnAwake : MonoBehaviour {

	public AudioClip clip;

	public float volume = 0.8f;

	void Start()
	{
		AudioPool.PlayAudio(clip, transform.position, volume, 1, "Default");
	}
}

/*
 * Wraps the required AudioSource as a pooled player. Each frame it pins the object to z = 0 and
 * sets the source's volume from NGUITools.soundVolume and its pitch from Time.timeScale, each
 * multiplied by the stored base value. Every play call first stops running coroutines, so an older
 * release timer cannot return the player mid-clip. The releasing overloads then wait the clip
 * length divided by pitch and hand the player back to AudioPool, while PlayWithoutRelease leaves
 * release to its caller.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour {

	private float unmodifiedVolume;
	private float unmodifiedPitch = 1;

    public string categoryName {
        get;
        set;
    }

	public AudioSource source {
		get;
		private set;
	}

    private void Awake()
    {
		source = audio;
		// The authored volume and pitch; Update scales the source's own values every frame.
		unmodifiedVolume = source.volume;
		unmodifiedPitch = source.pitch;
    }

	void Update(){
		//Snap any movement to the XY plane
		Vector3 temp = transform.position;
		temp.z = 0;
		transform.position = temp;

		source.volume = NGUITools.soundVolume * unmodifiedVolume;
		// Keeps the pitch given at play time, scaled by the current time scale.
		source.pitch = Time.timeScale * unmodifiedPitch;
	}

	public void Play(){
		StopAllCoroutines();
		source.Play();
		// For example, a 2 s clip at a source pitch of 0.5 waits 4 s before release.
		StartCoroutine(_WaitThenRelease(source.clip.length / source.pitch));
	}

	public void PlayWithoutRelease(AudioClip clip, float volume, float pitch = 1)
    {
        StopAllCoroutines();

		source.Stop ();
		source.clip = clip;
		unmodifiedVolume = volume;
		source.volume = volume;
        unmodifiedPitch = pitch;
        source.pitch = pitch;
        source.Play();
    }

    public void Play(AudioClip clip, float volume, float pitch = 1)
    {
        StopAllCoroutines();

        source.clip = clip;
		unmodifiedVolume = volume;
        source.volume = volume;
        unmodifiedPitch = pitch;
        source.pitch = pitch;
        source.Play();

        StartCoroutine(_WaitThenRelease(clip.length / pitch));
    }

    public void Stop()
    {
        source.Stop();
    }

    public void Release()
    {
		source.Stop ();
		AudioPool.ReleaseAudio (this);
    }

    IEnumerator _WaitThenRelease(float duration)
    {
        yield return new WaitForSeconds(duration);
        AudioPool.ReleaseAudio(this);
    }
}

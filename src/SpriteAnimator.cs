using UnityEngine;
using System;

/// <summary>
/// Plays a clip by name on the Animator beside it for a duration; a looping clip starts over
/// instead of ending. PlaybackTime lets a save resume the clip partway.
/// </summary>
[RequireComponent(typeof(Animator))]
public class SpriteAnimator : MonoBehaviour {
	public float PlaybackTime { get; private set; }

	private string clipName;
	private float duration;
	private bool loop;
	private bool playing;
	private Action onEnded;

	public void Play(string clipName, float duration, bool loop, float startTime, Action onEnded = null) {
		this.clipName = clipName;
		this.duration = duration;
		this.loop = loop;
		this.onEnded = onEnded;
		PlaybackTime = startTime;
		playing = true;
		Animator animator = GetComponent<Animator>();
		animator.enabled = true;
		animator.Play(clipName, 0, duration > 0 ? startTime / duration : 0);
	}

	public void Stop() {
		playing = false;
		onEnded = null;
		GetComponent<Animator>().enabled = false;
	}

	void Update() {
		if (!playing) {
			return;
		}
		PlaybackTime += Time.deltaTime;
		if (PlaybackTime < duration) {
			return;
		}
		if (loop) {
			PlaybackTime -= duration;
			GetComponent<Animator>().Play(clipName, 0, 0);
			return;
		}
		playing = false;
		if (onEnded != null) {
			Action ended = onEnded;
			onEnded = null;
			ended();
		}
	}
}

/*
 * Plays clipToPlay, looked up by name, on spriteToAnimate with duration and loop. With
 * finishImemdiatly set, the event ends right after the animation starts; otherwise EndEvent is
 * passed as the animator's callback and the event ends when the animator calls it.
 */
using UnityEngine;

public class PlayAnimationStoryEvent : StoryEvent {

	public SpriteAnimator spriteToAnimate;

	public AnimationClip clipToPlay;

	public bool loop;

	public bool finishImemdiatly = true;

	public float duration = 3f;

	public override string description {
		get {
			return spriteToAnimate.name + " " + clipToPlay.name;
		}
	}

	public override void OnEventEnter ()
	{
		if (!finishImemdiatly) {
			spriteToAnimate.Play (clipToPlay.name, duration, loop, 0, EndEvent);
		} else {
			spriteToAnimate.Play (clipToPlay.name, duration, loop, 0);
			EndEvent ();
		}
	}

	public override void OnFastForward ()
	{
		if (!finishImemdiatly) {
			spriteToAnimate.Play (clipToPlay.name, duration, loop, 0, EndEvent);
		} else {
			spriteToAnimate.Play (clipToPlay.name, duration, loop, 0);
		}
		// Fast-forward ends here in both branches rather than waiting for the callback.
		EndEvent ();
	}

	void EndEvent ()
	{
		manager.EndCurrentEvent (this);
	}
}

/*
 * Fades the assigned spriteRenderers over duration seconds, sampling gradient at progress /
 * duration; for example, 0.5 s into a 2 s fade samples 0.25. Entering resets progress and applies
 * a first step at once. Past duration or on fast-forward, the end colour is set and the event
 * ends.
 */
using UnityEngine;

public class TintSpritesStoryEvent : StoryEvent {

	public SpriteRenderer[] spriteRenderers;

	public Gradient gradient;

	public float duration;

	private float progress;

	public override void OnEventEnter ()
	{
		progress = 0;
		OnEventUpdate ();
	}

	public override void OnEventUpdate ()
	{
		progress += Time.deltaTime;

		if (progress > duration) {
			SetSpritesEndColorAndExit ();
		}

		Color c = gradient.Evaluate (progress / duration);

		foreach (SpriteRenderer r in spriteRenderers) {
			r.color = c;
		}
	}

	public override void OnFastForward ()
	{
		SetSpritesEndColorAndExit ();
	}

	void SetSpritesEndColorAndExit ()
	{
		Color c = gradient.Evaluate (1);
		foreach (SpriteRenderer r in spriteRenderers) {
			r.color = c;
		}
		manager.EndCurrentEvent (this);
	}
}

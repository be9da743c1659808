/*
 * Fades every SpriteRenderer found at entry through gradient over duration seconds: each update
 * adds frame time to progress and applies the colour at progress / duration. Past duration, or on
 * fast-forward, the gradient's end colour is applied and the event ends.
 */
using UnityEngine;

public class TintAllSpritesStoryEvent : StoryEvent {

	private SpriteRenderer[] spriteRenderers;

	public Gradient gradient;

	public float duration;

	private float progress;

	public override string description {
		get {
			return "duration " + duration.ToString () + " sec";
		}
	}

	public override void OnEventEnter ()
	{
		spriteRenderers = (SpriteRenderer[])FindObjectsOfType (typeof(SpriteRenderer));
		progress = 0;
	}

	public override void OnEventUpdate ()
	{
		progress += Time.deltaTime;
		
		if (progress > duration) {
			SetSpritesEndColorAndExit ();
		}

		Color c = gradient.Evaluate (progress / duration);
	
		SetColors (c);
	}

	public override void OnFastForward ()
	{
		SetSpritesEndColorAndExit ();
	}

	void SetSpritesEndColorAndExit ()
	{
		Color c = gradient.Evaluate (1);
		SetColors (c);
		manager.EndCurrentEvent (this);
	}

	void SetColors (Color color)
	{
		foreach (SpriteRenderer sp in spriteRenderers) {
			Transform t = sp.transform.root;
			// Renderers under root objects named Highlights or UI Root keep their colour.
			if (t != null && (t.name == "Highlights" || t.name == "UI Root")) {
				continue;
			}
			sp.color = color;
		}
	}
}

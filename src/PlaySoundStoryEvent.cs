/*
 * Plays the assigned SoundSource and ends without waiting for the sound; fast-forward plays it
 * too.
 */
using UnityEngine;

public class PlaySoundStoryEvent : StoryEvent {

	public SoundSource source;

	public override string description {
		get {
			return source.name;
		}
	}

	public override void OnEventEnter ()
	{
		source.Play ();
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

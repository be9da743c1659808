/*
 * Holds the chain for duration seconds: each update adds frame time to count and ends once count
 * exceeds duration. count is saved and restored, so a reload resumes the wait, and only OnRewind
 * resets it, not entering.
 */
using UnityEngine;

public class DelayStoryEvent : StoryEvent {

	private float count;

	public float duration = 1f;

	public override string description {
		get {
			return duration + " seconds";
		}
	}

	public override void OnFastForward ()
	{
		manager.EndCurrentEvent (this);
	}

	public override void OnEventEnter ()
	{
	}

	public override void OnEventUpdate ()
	{
		count += Time.deltaTime;
		
		if (count > duration) {
			manager.EndCurrentEvent (this);
		}
	}

	public override void OnRewind ()
	{
		count = 0;
	}

	public override void DeserialiseTokens (string[] tokens)
	{
		count = SerialisationUtility.DeserialiseFloat (tokens [0]);
	}

	public override string GetSerialisedString ()
	{
		return SerialisationUtility.Serialise (count);
	}
}

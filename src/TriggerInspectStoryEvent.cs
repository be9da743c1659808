/*
 * Activates inspectPopup with OnWatched as its callback, so the event ends when the popup calls
 * back; fast-forward does nothing.
 */
using UnityEngine;

public class TriggerInspectStoryEvent : StoryEvent {

	public InspectPopup inspectPopup;

	public override string description {
		get {
			return inspectPopup.name;
		}
	}

	public override void OnEventEnter ()
	{
		inspectPopup.Activate (OnWatched);
	}

	void OnWatched ()
	{
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
	}
}

/*
 * Polls proximityInteraction each frame and ends once its Triggered flag is set; entering does
 * nothing, and fast-forward ends without the trigger. description shows the trigger's name.
 */
using UnityEngine;

public class ProximityConditionStoryEvent : StoryEvent {

	public ProximityTrigger proximityInteraction;

	public override string description {
		get {
			return proximityInteraction.name;
		}
	}

	public override bool hasExitCondition {
		get {
			return true;
		}
	}

	public override void OnEventEnter ()
	{

	}

	public override void OnEventUpdate ()
	{
		if (proximityInteraction.Triggered) {
			manager.EndCurrentEvent (this);
		}
	}

	public override void OnFastForward ()
	{
		manager.EndCurrentEvent (this);
	}
}

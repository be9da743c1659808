/*
 * Waits for a click on clickListener: OnStart stores the manager and subscribes OnClicked to its
 * onClick, which ends the event. Fast-forward ends it without a click; description shows the
 * listener's name.
 */
using UnityEngine;

public class OnModularClickConditionStoryEvent : StoryEvent {

	public OnClickContinueStoryChain clickListener;

	public override string description {
		get {
			return clickListener.name;
		}
	}

	public override bool hasExitCondition {
		get {
			return true;
		}
	}

	public override void OnStart (StoryEventManager manager)
	{
		base.OnStart (manager);
		clickListener.onClick += OnClicked;
	}

	void OnClicked ()
	{
		manager.EndCurrentEvent (this);
	}

	public override void OnEventEnter ()
	{

	}

	public override void OnFastForward ()
	{
		manager.EndCurrentEvent (this);
	}
}

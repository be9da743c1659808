/*
 * Ends when InventoryGUI raises onItemSelected; OnStart stores the manager before subscribing.
 * Entering and fast-forwarding do nothing, so fast-forward does not end it.
 */
using UnityEngine;

public class InventorySelectItemConditionEvent : StoryEvent {

	public override bool hasExitCondition {
		get {
			return true;
		}
	}

	public override void OnStart (StoryEventManager manager)
	{
		base.OnStart (manager);
		InventoryGUI.instance.onItemSelected += OnItemSelected;
	}

	public override void OnEventEnter ()
	{

	}

	public override void OnFastForward ()
	{

	}

	void OnItemSelected ()
	{
		manager.EndCurrentEvent (this);
	}
}

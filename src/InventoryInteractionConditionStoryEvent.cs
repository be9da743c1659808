/*
 * Waits for the inventory to open or close, according to interactionType. OnStart subscribes one
 * handler to onInventoryOpen or onInventoryClose; the handler only sets triggered, and the next
 * OnEventUpdate ends the event. Nothing here clears triggered, so a matching open or close that
 * happens after OnStart but before this step is reached ends it on its first update.
 */
using UnityEngine;

public class InventoryInteractionConditionStoryEvent : StoryEvent {

	public InteractionType interactionType;

	public enum InteractionType {
		Open,
		Close
	}

	private bool triggered;

	public override string description {
		get {
			return interactionType.ToString ();
		}
	}

	public override bool hasExitCondition {
		get {
			return true;
		}
	}

	public override void OnEventUpdate ()
	{
		if (triggered) {
			manager.EndCurrentEvent (this);
		}
	}

	public override void OnStart (StoryEventManager manager)
	{
		if (interactionType == InteractionType.Open) {
			InventoryGUI.instance.onInventoryOpen += OnInventoryOpened;
		} else {
			InventoryGUI.instance.onInventoryClose += OnInventoryOpened;
		}
		base.OnStart (manager);
	}

	public override void OnEventEnter ()
	{
		
	}

	public override void OnFastForward ()
	{
		manager.EndCurrentEvent (this);
	}

	private void OnInventoryOpened ()
	{
		triggered = true;
	}
}

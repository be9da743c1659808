/*
 * Checks each frame whether InventoryManager owns the item named itemName and ends once it does.
 * Fast-forward adds that item first so the inventory matches a played-through chain; description
 * flags an empty name.
 */
using UnityEngine;

public class OwnsItemConditionStoryEvent : StoryEvent {

	public string itemName = string.Empty;

	public override string description {
		get {
			if (string.IsNullOrEmpty (itemName)) {
				return "Not Assigned";
			}
			return itemName;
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
		if (InventoryManager.instance.IsItemOwnedByName (itemName)) {
			manager.EndCurrentEvent (this);
		}
	}

	public override void OnFastForward ()
	{
		InventoryManager.instance.AddItemByName (itemName, true);
		manager.EndCurrentEvent (this);
	}
}

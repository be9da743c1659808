/*
 * Adds the item named itemKey through InventoryManager, passing true, and ends; fast-forward adds
 * it too. description shows "not assigned" for an empty key.
 */
using UnityEngine;

public class GiveItemStoryEvent : StoryEvent {

	public string itemKey = string.Empty;

	public override string description {
		get {
			if (string.IsNullOrEmpty (itemKey)) {
				return "not assigned";
			}
			return itemKey;
		}
	}

	public override void OnEventEnter ()
	{
		InventoryManager.instance.AddItemByName (itemKey, true);
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

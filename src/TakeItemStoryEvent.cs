/// <summary>
/// Removes the item named itemName through InventoryManager and ends; fast-forward does nothing, so
/// the item is not removed.
/// </summary>
public class TakeItemStoryEvent : StoryEvent {

	public string itemName;

	public override string description {
		get {
			return itemName;
		}
	}

	public override void OnEventEnter ()
	{
		InventoryManager.instance.RemoveItemByName (itemName);
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
	}
}

/*
 * Blocks the story chain while the named item is owned. Each frame it asks the inventory whether
 * the item is owned and ends the event once it is not. Fast-forwarding forces that outcome by
 * removing the item first.
 */
using UnityEngine;

public class DoesNotOwnItemConditionStoryEvent : StoryEvent {

    public string itemName = string.Empty;

    public override string description {
        // A null or empty item name shows as "Not Assigned" in the label.
        get { return string.IsNullOrEmpty(itemName) ? "Not Assigned" : itemName; }
    }

    public override bool hasExitCondition
    {
        get
        {
            return true;
        }
    }

    public override void OnEventEnter() { }

    public override void OnEventUpdate()
    {
        bool itemIsOwned = InventoryManager.instance.IsItemOwnedByName(itemName);
        if(itemIsOwned == false)
        {
            manager.EndCurrentEvent(this);
        }
    }

    public override void OnFastForward()
    {
        InventoryManager.instance.RemoveItemByName(itemName);
        manager.EndCurrentEvent(this);
    }
}

/*
 * Adds the item named by itemKey to the inventory when the interaction finishes.
 */
using UnityEngine;

public class GiveItemInteractionresult : InteractionResult 
{
	public string itemKey = string.Empty;

	protected override void OnInteractionRan()
	{
		InventoryManager.instance.AddItemByName(itemKey, true);
	}
}

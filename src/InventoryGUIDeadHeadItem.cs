/*
 * Button handler for the dead-head entry: closes the inventory bar and opens the head panel.
 */
using UnityEngine;

public class InventoryGUIDeadHeadItem : MonoBehaviour {

	public void OnButton () {
		InventoryGUI.instance.CloseInventory();
		InventoryGUIDeadHeadPanel.instance.Open ();
	}

}

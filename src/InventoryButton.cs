/*
 * Triggers the inventory's button press on a leftward drag while it is opened, or a rightward drag
 * while it is closed.
 */
using UnityEngine;

public class InventoryButton : MonoBehaviour {

    public InventoryGUI inventoryGUI;

    public void OnDrag(Vector2 delta) {
        if (inventoryGUI.Opened && delta.x < 0) {
            inventoryGUI.OnButtonPressed();
        } else if (!inventoryGUI.Opened && delta.x > 0) {
            inventoryGUI.OnButtonPressed();
        }
    }
}

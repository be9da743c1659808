/*
 * Draws a sprite cursor that follows the mouse through the UI camera and hides the system cursor.
 * Selecting an inventory item swaps the standard sprite for the item's sprite plus a pointer,
 * sized from the item cursor's original size and offset. Deselecting swaps back. Pressing H
 * toggles a screen-record mode that shows the system cursor, hides every sprite and makes
 * selection events do nothing.
 */
using UnityEngine;

public class GUICursor : MonoBehaviour {

	public string gavinItemName = "Gavin";
	public Sprite gavinCursor;

	private Camera uiCamera;
	public UI2DSprite standardCursor;
	public UI2DSprite itemCursorPointer;
	public UI2DSprite itemCursor;
	/// <summary>
	/// Static, so the screen-record toggle keeps its value across scene loads while the app runs.
	/// </summary>
	private static bool screenRecord;

	/// <summary>
	/// The item cursor's original size and offset, captured in Start and used as the base for
	/// scaling every item.
	/// </summary>
	private int width;
	private int height;
	private float itemOffsetX;
	private float itemOffsetY;
	private Vector3 itemOfset;
	
	// Use this for initialization
	private void Start () {
		Screen.showCursor = false;
		uiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
		itemCursorPointer.enabled = false;
		itemCursor.enabled = false;
		
		width = itemCursor.width;
		height = itemCursor.height;
		itemOfset = itemCursor.transform.localPosition;
		itemOffsetX = itemOfset.x;
		itemOffsetY = itemOfset.y;
		standardCursor.enabled = false;
		ToggleCursor();
		InventoryManager.instance.OnItemSelected += OnItemSelected;
		InventoryManager.instance.OnItemDeselected += OnItemDeselected;
	}

	private void OnItemDeselected(InventoryItem item) {
		if(screenRecord)
			return;
		
		itemCursorPointer.enabled = false;
		itemCursor.enabled = false;
		standardCursor.enabled = true;

	}
	
	private void OnItemSelected(InventoryItem item) {
		if(screenRecord)
			return;
		
		itemCursorPointer.enabled = true;
		itemCursor.enabled = true;
		standardCursor.enabled = false;
		if(item.nameLocalisationKey != gavinItemName) {
			itemCursor.sprite2D = item.sprite;
			// Scales the base size by the item's factors. For example, base width 60 with factor
			// 0.5 gives 30.
			itemCursor.width = (int)(width * item.iOSNguiScalingNonsenseFactor.x);
			itemCursor.height = (int)(height * item.iOSNguiScalingNonsenseFactor.y);
		
			// Shifts the sprite by half the size change on each axis. A 60×60 base shrunk to 30×30
			// moves 15 right and 15 down from the base offset.
			Vector3 offset = new Vector3(itemOffsetX + 0.5f * (width - itemCursor.width), itemOffsetY - 0.5f * (height - itemCursor.height), 0);
			itemCursor.transform.localPosition = offset;
			itemCursor.SetDirty();
		} else {
			itemCursor.sprite2D = gavinCursor;
			itemCursor.width = 40;
			itemCursor.height = 40;
			itemCursor.transform.localPosition = itemOfset + new Vector3(10, -10, 0);
		}
	}

	private void Update () {
		if(Input.GetKeyDown(KeyCode.H)) {
			screenRecord = !screenRecord;
			ToggleCursor();
		}
		Vector3 adjustedPosition = uiCamera.ScreenToWorldPoint(Input.mousePosition);
		// Keeps the cursor object's own Z, so only X and Y follow the mouse.
		adjustedPosition.z = transform.position.z;
		transform.position = adjustedPosition;
	}
	
	private void ToggleCursor() {
		if(screenRecord) {
			itemCursorPointer.enabled = false;
			itemCursor.enabled = false;
			standardCursor.enabled = false;
			Screen.showCursor = true;
		} else {
			Screen.showCursor = false;
			standardCursor.enabled = true;
		}
	}
}

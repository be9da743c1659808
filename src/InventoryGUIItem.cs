/*
 * One draggable entry in the inventory bar, built by InventoryGUI.AddGUIItem through Setup.
 * Clicking it or starting a drag selects the item in InventoryManager and asks the bar to close
 * once the pointer leaves it. Releasing a drag combines the item with any entry under it and
 * decides whether the selection stays.
 */
using UnityEngine;

public class InventoryGUIItem : UIDragDropItem {
	public AnimationCurve addToInventoryScaleCurve;
	public AnimationCurve selectScaleCurve;
	public AnimationCurve deselectScaleCurve;
	public LayerMask guiMask;
	public int depth = 100;

	InventoryGUI inventoryGUI;

	TweenScale tween;

	public InventoryItem item {get; private set;}
	public UI2DSprite sprite {get; private set;}

	/// <summary>
	/// Called once after creation: stores the item, subscribes to deselection (removed in
	/// OnDestroy), and sets the sprite image and draw depth.
	/// </summary>
	public void Setup (InventoryItem item, InventoryGUI inventoryGUI) {
		this.item = item;
		this.inventoryGUI = inventoryGUI;
		tween = GetComponent<TweenScale>();

		InventoryManager.instance.OnItemDeselected += OnDeselectItem;

		sprite = GetComponent<UI2DSprite>();
		sprite.CalculateBounds();
		sprite.sprite2D = item.sprite;
		sprite.depth = depth;
	}

	public void PlayTween (AnimationCurve curve) {
		tween.animationCurve = curve;
		// The tween duration equals the curve's last key time, so the curve plays in its own time
		// units.
		tween.duration = curve.lastTime();
		tween.tweenFactor = 0;
		tween.Play();
	}

	public void OnClick () {
		InventoryManager.instance.SelectItem(item.nameLocalisationKey);
		InventoryGUI.instance.GUIItemSelected();
		InventoryGUI.instance.CloseInventoryOnOutside();
		PlayTween(selectScaleCurve);
	}

	protected override void OnDragDropStart () {
		InventoryManager.instance.SelectItem(item.nameLocalisationKey);
		InventoryGUI.instance.GUIItemSelected();
		InventoryGUI.instance.CreateItemDummyOnDrag(transform);
		// The dragged entry leaves a placeholder in the grid for the length of the drag.
		InventoryGUI.instance.CloseInventoryOnDragOutside();
		base.OnDragDropStart();
	}

	void OnDeselectItem (InventoryItem deselectedItem) {
		// Only the entry for the deselected item plays the deselect curve, but every entry
		// re-enables its sprite.
		if (item.nameLocalisationKey == deselectedItem.nameLocalisationKey) {
			PlayTween(deselectScaleCurve);
		}
		sprite.enabled = true;
	}

	void OnDestroy () {
		InventoryManager.instance.OnItemDeselected -= OnDeselectItem;
	}

	protected override void OnDragDropRelease(GameObject surface) {
		bool setAlpha = false;
		sprite.enabled = true;
		
		//Two Raycasts for Inspection and CombineEvent
		Vector3 Pos = GameObject.FindGameObjectWithTag("UICamera").camera.WorldToScreenPoint(transform.position); //the position is the camera view related image position(Pixel Position.)
		Ray pickRay = GameObject.FindGameObjectWithTag("UICamera").camera.ScreenPointToRay(Pos); //the pixelposition is transformed into a ray.
		
		RaycastHit[] hits3d = Physics.RaycastAll(pickRay, Mathf.Infinity, guiMask); //a raycast to test if 3d objects are hit by the ray.
		
		// Any hit on guiMask counts as a drop inside the bar.
		if (hits3d.Length > 0) {
			setAlpha = true;
		}
		
		foreach (RaycastHit hit in hits3d) {
			InventoryGUIItem receivingItem = hit.collider.GetComponent<InventoryGUIItem>();
			
			if (receivingItem != null) {
				// Combines the dragged item with each entry under the drop point, in hit order.
				InventoryManager.instance.CombineItems(item.nameLocalisationKey, receivingItem.item.nameLocalisationKey);
			}
		}
		
		bool deselect = false;
		
		// Outside the bar, a 2D ray from the main camera checks for a scene Interaction at the
		// drop point.
		if (!setAlpha) {
			pickRay = Camera.main.ScreenPointToRay(Pos);
			RaycastHit2D[] hits2d = Physics2D.GetRayIntersectionAll(pickRay);	//a raycast that also hits 2d colliders
			
			foreach (RaycastHit2D hit in hits2d) {
				Interaction interaction = hit.collider.GetComponent<Interaction>();
				
				if (interaction != null) {
					deselect = true;
				}
			}
		}
		
		// The item stays selected only when it was dropped outside the bar onto an Interaction;
		// otherwise it is deselected.
		if (!deselect) {
			InventoryManager.instance.DeselectItem();
		}

		InventoryGUI.instance.DestroyDummyAfterDrag();
		
		base.OnDragDropRelease(surface);
	}
}

// Stand-in for the UI library's drag-and-drop item (UIDragDropItem), written for this project's scripts.
// The library's event system sends the item OnDragStart, OnDrag(delta) and OnDragEnd; here a test sends
// them (SendMessage) and sets UICamera.hoveredObject to the surface the item is dropped on.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour {
	bool dragging;

	protected virtual void Start() { }

	void OnDragStart() {
		if (!enabled || dragging) return;
		dragging = true;
		OnDragDropStart();
	}

	/// <summary>Moves the item with the pointer; delta is in the interface's units.</summary>
	void OnDrag(Vector2 delta) {
		if (dragging) transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	void OnDragEnd() {
		if (!dragging) return;
		dragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	/// <summary>The item's own collider is off while it is dragged, so it does not hide what lies under it.</summary>
	protected virtual void OnDragDropStart() {
		Collider c = collider;
		if (c != null) c.enabled = false;
	}

	/// <summary>The collider comes back, and an item dropped back into a grid is laid out again.</summary>
	protected virtual void OnDragDropRelease(GameObject surface) {
		Collider c = collider;
		if (c != null) c.enabled = true;
		UIGrid grid = transform.parent != null ? transform.parent.GetComponent<UIGrid>() : null;
		if (grid != null) grid.repositionNow = true;
	}
}

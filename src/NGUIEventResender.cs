/*
 * Forwards drag start, drag (with its delta) and drag end messages from this object to target.
 */
using UnityEngine;

public class NGUIEventResender : MonoBehaviour {

	public GameObject target;

	void OnDragStart() {
		target.SendMessage("OnDragStart");
	}

	void OnDrag(Vector2 delta) {
		target.SendMessage("OnDrag", delta);
	}

	void OnDragEnd() {
		target.SendMessage("OnDragEnd");
	}
	
}

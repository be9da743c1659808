/*
 * Each frame, lines the widgets up in a row along X, spacing each by its measured width plus
 * padding, then moves this object left by half the row's span while keeping its starting Y and Z.
 */
using UnityEngine;

public class AllignWidgetsHorizontally : MonoBehaviour {
	public UIWidget[] widgets;
	
	private Vector3 startPosition;
	public float padding = 50;
	
	private void Start() {
		startPosition = transform.localPosition;
	}

	private void Update() {
		float currentOnXAxis = 0;
		foreach(UIWidget widget in widgets) {
			Vector3[] sides = widget.GetSides(transform);
			float width = sides[2].x - sides[0].x;
			
			widget.transform.localPosition = new Vector3(currentOnXAxis, 0, 0);
			widget.ResizeCollider();
			currentOnXAxis += width + padding;
		}
		// The padding after the last widget is dropped. For example, widths 100 and 200 with
		// padding 50 give a span of 350, so this object moves to X -175.
		currentOnXAxis -= padding;
		transform.localPosition = new Vector3(-currentOnXAxis * 0.5f, startPosition.y, startPosition.z);
	}
}

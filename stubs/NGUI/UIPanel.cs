// Stand-in for the UI library's panel, root, anchor, grid, camera and button (UIPanel, UIRoot, UIAnchor,
// UIGrid, UICamera, UIButton), written for this project's scripts.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
	public int depth;
	/// <summary>The widgets under the panel in drawing order, as the last SortWidgets left them.</summary>
	public List<UIWidget> widgets = new List<UIWidget>();

	public void SortWidgets() {
		widgets = new List<UIWidget>(GetComponentsInChildren<UIWidget>());
		widgets.Sort((a, b) => a.depth.CompareTo(b.depth));
	}
}

public class UIRoot : MonoBehaviour {
	public int manualHeight = 720;
}

/// <summary>Keeps the object at its authored local position shifted by pixelOffset.</summary>
public class UIAnchor : MonoBehaviour {
	public Vector2 pixelOffset;
	Vector3 basePosition;

	void Awake() { basePosition = transform.localPosition; }

	void Update() { transform.localPosition = basePosition + new Vector3(pixelOffset.x, pixelOffset.y, 0f); }
}

/// <summary>Lays its active children out by name in cells, maxPerLine to a row (0: one row).</summary>
public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public bool repositionNow;

	void Update() {
		if (repositionNow) {
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition() {
		var list = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) list.Add(child);
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < list.Count; i++) {
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, list[i].localPosition.z);
		}
	}
}

public class UICamera : MonoBehaviour {
	/// <summary>What the pointer is over. Nothing here raycasts the interface: a test sets it before
	/// sending OnDragEnd, and UIDragDropItem hands it on as the drop surface.</summary>
	public static GameObject hoveredObject;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }
}

/// <summary>A disabled button's collider is off, so the pointer no longer reaches it.</summary>
public class UIButton : MonoBehaviour {
	bool buttonEnabled = true;

	public bool isEnabled {
		get { return buttonEnabled; }
		set {
			buttonEnabled = value;
			Collider c = collider;
			if (c != null) c.enabled = value;
		}
	}
}

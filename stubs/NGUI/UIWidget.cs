// Stand-in for the UI library's widgets (UIWidget, UILabel, UI2DSprite), written for this project's scripts.
// Nothing is drawn: a widget is a width x height rectangle centred on its transform, with a depth and a colour.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public int width = 100;
	public int height = 100;
	public int depth;
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>The midpoints of the left, top, right and bottom sides, in relativeTo's space.</summary>
	public Vector3[] GetSides(Transform relativeTo) {
		float w = width * 0.5f, h = height * 0.5f;
		Vector3[] sides = { new Vector3(-w, 0, 0), new Vector3(0, h, 0), new Vector3(w, 0, 0), new Vector3(0, -h, 0) };
		for (int i = 0; i < 4; i++) {
			sides[i] = transform.TransformPoint(sides[i]);
			if (relativeTo != null) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		}
		return sides;
	}

	/// <summary>Fits a box collider on the same object to the widget's rectangle.</summary>
	public void ResizeCollider() {
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) {
			box.center = Vector3.zero;
			box.size = new Vector3(width, height, 0f);
		}
	}

	/// <summary>The widget's rectangle in its own space.</summary>
	public Bounds CalculateBounds() {
		return new Bounds(Vector3.zero, new Vector3(width, height, 0f));
	}

	/// <summary>Marks the geometry for rebuilding; nothing is drawn here, so there is nothing to rebuild.</summary>
	public void SetDirty() { }
}

public class UILabel : UIWidget {
	public string text = "";
	public Font trueTypeFont;
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;
}

/*
 * On awake, replaces the cursor with the clearPixel texture, drawn as a software cursor.
 */
using UnityEngine;

public class DisableCursorOnAndroid : MonoBehaviour {

	public Texture2D clearPixel;

	private void Awake() {
		Cursor.SetCursor(clearPixel, Vector2.zero, CursorMode.ForceSoftware);
	}
}

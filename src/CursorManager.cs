/*
 * Restores the default system cursor on awake by passing a null texture.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour {

	public Texture2D cursor;
	
	private void Awake() {
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}
}

using UnityEngine;
using System.Collections.Generic;

public static class ExtensionMethods {
	public static Vector2 GetPosition2D(this Transform transform) {
		return new Vector2(transform.position.x, transform.position.y);
	}

	/// <summary>
	/// Keeps z, which orders the drawing.
	/// </summary>
	public static void SetPosition2D(this Transform transform, Vector2 position) {
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	public static T GetLast<T>(this List<T> list) {
		return list[list.Count - 1];
	}

	public static T GetRandom<T>(this List<T> list) {
		return list[Random.Range(0, list.Count)];
	}

	/// <summary>
	/// The time of the curve's last key: how long the curve runs.
	/// </summary>
	public static float lastTime(this AnimationCurve curve) {
		return curve.keys[curve.length - 1].time;
	}

	public static SpriteRenderer GetSpriteRenderer(this Component component) {
		return component.GetComponent<SpriteRenderer>();
	}
}

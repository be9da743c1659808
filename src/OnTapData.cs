using UnityEngine;

/// <summary>
/// What TouchManager sends with its touch messages.
/// </summary>
public class OnTapData {
	public Vector2 worldPosition;

	public OnTapData(Vector2 worldPosition) {
		this.worldPosition = worldPosition;
	}
}

/// <summary>
/// Holds start, current and delta as the sender gives them. Nothing is derived here.
/// </summary>
public class OnSwipeData {
	public Vector3 start;
	public Vector3 current;
	public Vector3 delta;

	public OnSwipeData(Vector3 start, Vector3 current, Vector3 delta) {
		this.start = start;
		this.current = current;
		this.delta = delta;
	}
}

public class OnCircularSwipeData {
	public enum SwipeDirection { clockwise, counterClockwise }

	/// <summary>
	/// Stored as given. The direction is held separately.
	/// </summary>
	public float speed;
	public SwipeDirection direction;

	public OnCircularSwipeData(float speed, SwipeDirection direction) {
		this.speed = speed;
		this.direction = direction;
	}
}

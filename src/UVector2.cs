using UnityEngine;
using System;

public static class UVector2 {
	/// <summary>
	/// The CharacterHeading.Heading index nearest a direction: 0 up (N), going clockwise.
	/// </summary>
	public static int GetHeading(Vector2 direction) {
		int index = (int)Math.Round(Math.Atan2(direction.x, direction.y) / (Math.PI / 4));
		return (index + 8) % 8;
	}
}

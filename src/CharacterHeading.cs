using UnityEngine;
using System;

/// <summary>
/// The way a character faces: one of eight headings, and the side its sprite is turned to.
/// </summary>
public class CharacterHeading : MonoBehaviour {
	public enum Heading { N, NE, E, SE, S, SW, W, NW }
	public enum HorizontalHeading { Left, Right }

	public int heading { get; private set; } = (int)Heading.S;
	public HorizontalHeading horizontalHeading { get; private set; } = HorizontalHeading.Right;

	public event Action onHeadingChanged;

	/// <summary>
	/// Straight up or down keeps the side the character was turned to.
	/// </summary>
	public void SetHeading(int heading) {
		if (heading == this.heading) {
			return;
		}
		this.heading = heading;
		if (heading > (int)Heading.N && heading < (int)Heading.S) {
			horizontalHeading = HorizontalHeading.Right;
		} else if (heading > (int)Heading.S) {
			horizontalHeading = HorizontalHeading.Left;
		}
		if (onHeadingChanged != null) {
			onHeadingChanged();
		}
	}
}

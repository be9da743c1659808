/*
 * Serializable holder for a single 2D walk destination, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class WalkDestination
{
	public Vector2 destination;
}

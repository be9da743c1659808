/*
 * A marker holding an up or down direction for fleeing characters, drawn in the editor with a
 * matching arrow icon.
 */
using UnityEngine;

public class ChaseFleeingDirection : MonoBehaviour
{
	public enum Direction {
		Up, Down,
	}
	
	public Direction direction;
	
	void OnDrawGizmos()
	{
		if (direction == Direction.Up) {
			Gizmos.DrawIcon (transform.position, "Icons/arrow-up.png");
		} else {
			Gizmos.DrawIcon (transform.position, "Icons/arrow-down.png");
		}
	}
}

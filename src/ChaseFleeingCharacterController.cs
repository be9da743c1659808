/*
 * When the character enters a direction marker, it moves one lane: Up lowers the lane index by one
 * and Down raises it. The move is skipped while the mover is busy or blocked.
 */
using UnityEngine;

public class ChaseFleeingCharacterController : MonoBehaviour
{	
	ChaseSequence.ChaseCharacterMover mover;
	
	void Awake ()
	{
		mover = GetComponent<ChaseSequence.ChaseCharacterMover>();
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag == "ChaseFleeingDirection") {
			ChaseFleeingDirection.Direction direction = other.GetComponent<ChaseFleeingDirection>().direction;
			if (direction == ChaseFleeingDirection.Direction.Up) {
				mover.Move(-1, false);
			} else {
				mover.Move(1, false);
			}
		}
	}
}

/*
 * A tap on this object asks the mover to step one lane toward laneIndex.
 */
using UnityEngine;

public class ChaseClickTrigger : MonoBehaviour
{
	public ChaseSequence.ChaseCharacterMover mover;
	public int laneIndex;
	
	void OnTouchEnd (OnTapData data)
	{
		mover.SetTargetLane (laneIndex);
	}
}

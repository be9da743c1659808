/*
 * Switches off each hit obstacle's collider after delay seconds.
 */
using UnityEngine;

public class ChaseDisableColliderOnCollision : ChaseCharacterCollision
{
	public float delay = 0.1f;
	
	protected override void OnCollided (ChaseCollider collider)
	{
		collider.DisableAfterTime (delay);
	}
}

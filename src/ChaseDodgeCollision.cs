using UnityEngine;

/// <summary>
/// Reports hits to the chase progress. On the pursued runner a Bad obstacle is a failed dodge and
/// a Good one a successful one; on the catcher behind it (dodgedWhenHit) every obstacle that
/// reaches it was dodged. Obstacles the runner hit stop colliding first
/// (ChaseDisableColliderOnCollision), so they do not reach the catcher.
/// </summary>
public class ChaseDodgeCollision : ChaseCharacterCollision
{
	public bool dodgedWhenHit;
	
	protected override void OnCollided (ChaseCollider collider)
	{
		ChaseProgressManager.instance.OnDodge (dodgedWhenHit || collider.collisionType == ChaseCollider.CollisionType.Good);
	}
}

/*
 * Base for chase reactions: 2D collisions with colliders tagged ChaseCollider pass that object's
 * ChaseCollider component to the subclass.
 */
using UnityEngine;

public abstract class ChaseCharacterCollision : MonoBehaviour
{
	void OnCollisionEnter2D (Collision2D coll)
	{
		if (coll.collider.tag == "ChaseCollider") {
			OnCollided(coll.collider.GetComponent<ChaseCollider>());
		}
	}

	protected abstract void OnCollided (ChaseCollider collider);
}

/*
 * An obstacle marked good or bad whose 2D collider can be switched off after a delay; each time
 * the object is enabled, the collider is switched back on and its rigidbody put to sleep.
 */
using UnityEngine;

public class ChaseCollider : MonoBehaviour
{
	public enum CollisionType {
		Good, Bad,
	}
	
	public CollisionType collisionType = CollisionType.Bad;
	
	Collider2D cachedCollider;
	Rigidbody2D cachedRigidbody;
	
	void Awake ()
	{
		// Cached in Awake so OnEnable can reset them.
		cachedCollider = collider2D;
		cachedRigidbody = rigidbody2D;
	}
	
	public void DisableAfterTime (float delay)
	{
		Invoke ("Disable", delay);
	}
	
	void Disable()
	{
		collider2D.enabled = false;
	}
	
	void OnEnable()
	{
		cachedCollider.enabled = true;
		
		cachedRigidbody.Sleep();
	}
}

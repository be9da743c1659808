/*
 * Slides this object along x toward a target placed between the failed and success points by chase
 * progress, easing with SmoothDamp. Dodge events move the target until the chase fails; after that
 * the object heads for the chase-failed point and ignores further progress.
 */
using UnityEngine;

public class ChaseDodgeHandler : MonoBehaviour
{	
	public Vector3 failedPoint;
	public Vector3 successPoint;
	public Vector3 chaseFailedPoint;
	
	float targetX;
	float velocity;
	bool escaped;
	
	public float adjustTime = 0.5f;
	
	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (failedPoint, 0.1f);
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere (successPoint, 0.1f);
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere (chaseFailedPoint, 0.1f);
		// The cube marks the current target x.
		Gizmos.DrawWireCube (new Vector3 (targetX, failedPoint.y, failedPoint.z), Vector3.one);
	}
	
	void Start ()
	{
		ChaseProgressManager.instance.onDodgeFailed += OnDodgeFailed;
		ChaseProgressManager.instance.onDodgeSuccesful += OnDodgeSuccesful;
		ChaseProgressManager.instance.onChaseFailed += OnChaseFailed;
		
		// Example: failed x 0, success x 10 and progress 0.3 give a target of 3.
		targetX = Mathf.Lerp (failedPoint.x, successPoint.x, ChaseProgressManager.instance.progress);
	}
	
	void Update ()
	{
		Vector3 newPos = transform.position;
		// velocity carries the damping state between frames, and adjustTime sets roughly how long
		// reaching the target takes.
		newPos.x = Mathf.SmoothDamp (newPos.x, targetX, ref velocity, adjustTime);
		transform.position = newPos;
	}
	
	void OnChaseFailed ()
	{
		escaped = true;
		targetX = chaseFailedPoint.x;
	}
	
	void OnDodgeSuccesful (float progress)
	{
		// A handler disabled by ChaseEndChase, or one that has escaped, keeps its current target.
		if (escaped || !enabled) {
			return;
		}
		
		targetX = Mathf.Lerp (failedPoint.x, successPoint.x, progress);
	}
	
	void OnDodgeFailed (float progress)
	{
		if (escaped || !enabled) {
			return;
		}
		
		targetX = Mathf.Lerp (failedPoint.x, successPoint.x, progress);
	}
}

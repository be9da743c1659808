/*
 * Moves a chase character between lane transforms, one lane per move, by easing its y along a
 * curve whose time advances with the chase speed. Unless forced, only one move runs at a time, and
 * onChangedLane fires as each move begins. In flee mode the character also drifts right, and it
 * drifts faster the further the current speed falls below the highest speed.
 */
using UnityEngine;
using System.Collections;

namespace ChaseSequence
{
	public class ChaseCharacterMover : MonoBehaviour
	{
		public Transform[] lanes;
		public AnimationCurve moveLaneInterpolation;
		public AnimationCurve horizontalFleeSpeedCurve;
		
		bool isMoving;
		
		/// <summary>
		/// Awake overwrites this with startLane.
		/// </summary>
		int currentLane = 1;
		
		bool fleeing;
		float horizontalFleeSpeed;
		public float fleeBaseSpeed = 3.0f;
		
		public event System.Action onChangedLane;
		
		public int startLane = 1;
	
		public int currentDirection { get; set; }

		public bool canMove { get; set; }			

		/// <summary>
		/// Steps one lane toward the target rather than jumping to it, so a target two lanes away
		/// needs two calls.
		/// </summary>
		public void SetTargetLane (int lane)
		{
			if (lane == currentLane) {
				return;
			}
			
			if (lane > currentLane) {
				Move (1, false);
			} else {
				Move (-1, false);
			}
		}
		
		void Awake ()
		{
			currentLane = startLane;
			currentDirection = 0;

			canMove = true;
			
			AssignPosition (lanes[currentLane].position.y);
		}
		
		void Update ()
		{
			if (fleeing) {			
				// Example: highest speed 5, speed 3 and fleeBaseSpeed 3 give 6 units per second.
				float fleeSpeed = ChaseSpeedController.instance.highestSpeed - ChaseSpeedController.instance.speed;
				fleeSpeed *= fleeBaseSpeed;
				transform.Translate (Vector3.right * fleeSpeed * Time.deltaTime);
			}
		}
		
		public void Move (int direction, bool force)
		{
			// force skips the busy and canMove checks but never the lane bounds below.
			if (isMoving || !canMove) {
				if (!force) {
					return;
				}
			}
			
			if (currentLane + direction < 0) {
				return;
			}

			if (currentLane + direction > lanes.Length - 1) {
				return;
			}
			
			currentDirection = direction;
			
			// Stopping by name ends any move in progress, so a forced move starts from the
			// character's current, possibly mid-way, y.
			StopCoroutine ("MoveCoroutine");
			StartCoroutine ("MoveCoroutine");
		}
		
		IEnumerator MoveCoroutine ()
		{
			isMoving = true;
	
			Vector3 startPos = transform.position;
			// The lane index changes as the move begins, so later bounds checks in Move count from
			// the destination lane.
			currentLane += currentDirection;
			Vector3 endPos = lanes[currentLane].position;
			
			if (onChangedLane != null) {
				onChangedLane ();
			}
			
			float t = 0;
			// The loop ends once t passes the curve's last time; if the speed stays at zero, t
			// never advances.
			while (t < moveLaneInterpolation.lastTime()) {
			
				t += Time.deltaTime * ChaseSpeedController.instance.speed;			

				float lerp = moveLaneInterpolation.Evaluate (t);
				AssignPosition (Mathf.Lerp (startPos.y, endPos.y, lerp));
				yield return 0;
			}
			
			// Snaps to the exact lane y, since the last sampled frame can overshoot or fall short.
			AssignPosition (endPos.y);
			
			currentDirection = 0;			
			isMoving = false;
		}
		
		void AssignPosition (float y)
		{
			Vector3 pos = transform.position;
			pos.y = y;
			transform.position = pos;
		}
		
		public void SetToFleeMode ()
		{
			if (fleeing) {
				return;
			}
			
			fleeing = true;
			isMoving = false;
		}
	}
}

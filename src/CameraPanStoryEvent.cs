/*
 * Tells the CameraPanner on the MainCamera-tagged object to pan to panTargetPoint over panTime,
 * then ends at once; fast-forward skips the pan.
 */
using UnityEngine;

public class CameraPanStoryEvent : StoryEvent {

	public Vector2 panTargetPoint;

	public float panTime = 1f;

	public override void OnEventEnter ()
	{
		CameraPanner c = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraPanner> ();
		c.SetTargetPoint (panTargetPoint, panTime);
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
	}
}

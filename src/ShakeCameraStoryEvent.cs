/*
 * Starts a CameraShake driven by shakeCurve on entry. With endImmediadly set, the first update
 * ends the event; otherwise timeLeft counts elapsed time upward, and the event ends once it passes
 * the curve's lastTime(), which description also reports.
 */
using UnityEngine;

public class ShakeCameraStoryEvent : StoryEvent {

	public AnimationCurve shakeCurve;

	public bool endImmediadly = true;

	public override string description {
		get {
			return shakeCurve.lastTime () + " seconds";
		}
	}

	private float timeLeft;

	public override void OnEventEnter ()
	{
		timeLeft = 0;
		CameraShake.Shake (shakeCurve);
	}

	public override void OnEventUpdate ()
	{
		if (endImmediadly) {
			manager.EndCurrentEvent (this);
		}
		timeLeft += Time.deltaTime;

		if (timeLeft > shakeCurve.lastTime ()) {
			manager.EndCurrentEvent (this);
		}
	}

	public override void OnFastForward ()
	{
		CameraShake.Shake (shakeCurve);
		manager.EndCurrentEvent (this);
	}
}

/// <summary>
/// Stops the assigned SpriteAnimator and ends immediately; fast-forward stops it too.
/// </summary>
public class StopAnimationStoryEvent : StoryEvent {

	public SpriteAnimator animator;

	public override string description {
		get {
			return animator.name;
		}
	}

	public override void OnEventEnter ()
	{
		animator.Stop ();
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

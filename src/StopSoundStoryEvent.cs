/// <summary>
/// Stops the assigned SoundSource, releasing its players, then ends; fast-forward does the same.
/// </summary>
public class StopSoundStoryEvent : StoryEvent {

	public SoundSource source;

	public override string description {
		get {
			return source.name;
		}
	}

	public override void OnEventEnter ()
	{
		source.Stop ();
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

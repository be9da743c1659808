/// <summary>
/// Waits for interaction's onDoneEvent. OnStart subscribes InteractionRan before storing the
/// manager, and that handler ends the event. Entering does nothing; fast-forward ends it directly.
/// </summary>
public class InteractionConditionStoryEvent : StoryEvent {

	public Interaction interaction;

	public override string description {
		get {
			return interaction.name;
		}
	}

	public override bool hasExitCondition {
		get {
			return true;
		}
	}

	public override void OnEventEnter ()
	{
		
	}

	public override void OnFastForward ()
	{
		manager.EndCurrentEvent (this);
	}

	public override void OnStart (StoryEventManager manager)
	{
		interaction.onDoneEvent += InteractionRan;
		base.OnStart (manager);
	}

	private void InteractionRan ()
	{
		manager.EndCurrentEvent (this);
	}
}

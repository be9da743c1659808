/// <summary>
/// On entry asks the manager to rewind the chain; fast-forward does nothing.
/// </summary>
public class RewindStoryChainStoryEvent : StoryEvent
{

	public override void OnEventEnter()
	{
		manager.Rewind(this);
	}

	public override void OnFastForward()
	{
	}
}

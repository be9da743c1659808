/// <summary>
/// Switches MusicController.playingInstance to moodName and ends immediately; fast-forward applies
/// the same mood so a skipped chain still changes music.
/// </summary>
public class ChangeMusicMoodStoryEvent : StoryEvent
{

	public string moodName;

	public override string description {
		get {
			return moodName;
		}
	}

	public override void OnEventEnter ()
	{
		MusicController.playingInstance.ChangeMood (moodName);
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

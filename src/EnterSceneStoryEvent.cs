/// <summary>
/// Ends the event, then asks LevelLoadManager to load sceneName, passing hideIris; fast-forward
/// performs the same load.
/// </summary>
public class EnterSceneStoryEvent : StoryEvent {

	public string sceneName;

	public bool hideIris;

	public override string description {
		get {
			return "\"" + sceneName + "\"";
		}
	}

	public override void OnEventEnter ()
	{
		manager.EndCurrentEvent (this);
		LevelLoadManager.LoadLevel (sceneName, hideIris);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

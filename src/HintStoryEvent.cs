/// <summary>
/// Activates or deactivates hint according to setActive, then ends; fast-forward repeats it.
/// description reports the action and the hint's name, or "not assigned".
/// </summary>
public class HintStoryEvent : StoryEvent {

	public Hint hint;

	public bool setActive = true;

	public override string description {
		get {
			if (hint != null) {
				string state = setActive ? "Activate" : "Deactivate";
				return state + " " + hint.name;
			}
			return "not assigned";
		}
	}

	public override void OnEventEnter ()
	{
		if (setActive) {
			hint.Activate ();
		} else {
			hint.Deactivate ();
		}
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

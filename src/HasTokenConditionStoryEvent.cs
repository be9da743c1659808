/*
 * Blocks the chain until TokenManager holds token, checking on entry and again every frame.
 * Fast-forward grants the token before ending, so later checks see the same state as a
 * played-through chain.
 */
using UnityEngine;

public class HasTokenConditionStoryEvent : StoryEvent {

	public string token;

	public override bool hasExitCondition {
		get {
			return true;
		}
	}

	public override string description {
		get {
			return token;
		}
	}

	public override void OnEventEnter ()
	{
		if (TokenManager.instance.HasToken (token)) {
			manager.EndCurrentEvent (this);
		}
	}

	public override void OnEventUpdate ()
	{
		if (TokenManager.instance.HasToken (token)) {
			manager.EndCurrentEvent (this);
		}
	}

	public override void OnFastForward ()
	{
		TokenManager.instance.AddToken (token);
		manager.EndCurrentEvent (this);
	}
}

/*
 * Grants token through TokenManager and ends; fast-forward grants it as well, and TokenManager
 * ignores a token it already holds.
 */
using UnityEngine;

public class GiveTokenStoryEvent : StoryEvent {

	public string token;

	public override string description {
		get {
			return token;
		}
	}

	public override void OnEventEnter ()
	{
		TokenManager.instance.AddToken (token);
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}

}

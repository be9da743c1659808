/*
 * Calls methodName on reciever through Unity's SendMessage, then ends; fast-forward neither sends
 * the message nor ends.
 */
using UnityEngine;

public class SendMessageStoryEvent : StoryEvent {

	public GameObject reciever;

	public string methodName;

	public override string description {
		get {
			return reciever.name + " - " + methodName;
		}
	}

	public override void OnEventEnter ()
	{
		reciever.SendMessage (methodName);
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		
	}
}

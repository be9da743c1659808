/*
 * Polls storyChain each frame and ends once that StoryEventManager reports finished; fast-forward
 * ends without waiting.
 */
using UnityEngine;

public class StoryChainEndedConditionStoryEvent : StoryEvent {

	public StoryEventManager storyChain;

	public override bool hasExitCondition {
		get {
			return true;
		}
	}

	public override void OnEventUpdate ()
	{
		if (storyChain.finished) {
			manager.EndCurrentEvent (this);
		}
	}

	public override void OnEventEnter ()
	{

	}

	public override void OnFastForward ()
	{

		manager.EndCurrentEvent (this);
	}
}

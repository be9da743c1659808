/*
 * Sets one SpriteStateHandler to the enable state and ends; fast-forward repeats it. description
 * shows the action and the sprite's name.
 */
using UnityEngine;

public class SetSpriteStateStoryEvent : StoryEvent
{

	public SpriteStateHandler sprite;

	public bool enable = true;

	public override string description {
		get {
			string s;
			if (enable) {
				s = "enable ";
			} else {
				s = "disable ";
			}
			return s + sprite.name;
		}
	}

	public override void OnEventEnter()
	{
		sprite.SetState(enable);
		manager.EndCurrentEvent(this);
	}

	public override void OnFastForward()
	{
		OnEventEnter();
	}
}

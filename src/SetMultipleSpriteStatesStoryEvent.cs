/*
 * Sets every SpriteStateHandler in sprites to the enable state, then ends; fast-forward repeats
 * it. description reads like "enable 3", giving the handler count.
 */
using UnityEngine;

public class SetMultipleSpriteStatesStoryEvent : StoryEvent {

	public SpriteStateHandler[] sprites;

	public bool enable = true;

	public override string description {
		get {
			string s;
			if (enable) {
				s = "enable ";
			} else {
				s = "disable ";
			}
			return s + sprites.Length;
		}
	}

	public override void OnEventEnter ()
	{
		foreach (SpriteStateHandler s in sprites) {
			s.SetState (enable);
		}
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

/*
 * Makes interaction clickable or unclickable according to the clickable flag and ends;
 * fast-forward applies the same state, so skipping keeps clickability consistent.
 */
using UnityEngine;

public class InteractionClickStateStoryEvent : StoryEvent {

	public Interaction interaction;

	public bool clickable = true;

	public override string description {
		get {
			string state = clickable ? "clickable" : "unclickable";
			return interaction.name + " - " + state;
		}
	}

	public override void OnEventEnter ()
	{
		interaction.SetClickable (clickable);
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		OnEventEnter ();
	}
}

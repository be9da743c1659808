/*
 * Checks every frame whether any listed interaction reports hasActivated and ends when one does;
 * fast-forward ends without checking. description shows how many interactions are listed.
 */
using UnityEngine;

public class EitherInteractionsHasRunConditionStoryEvent : StoryEvent {

	public Interaction[] interactions;

	public override string description {
		get {
			return interactions.Length.ToString ();
		}
	}

	public override bool hasExitCondition {
		get {
			return true;
		}
	}

	public override void OnEventEnter ()
	{

	}

	public override void OnEventUpdate ()
	{
		foreach (Interaction i in interactions) {
			if (i.hasActivated) {
				manager.EndCurrentEvent (this);
			}
		}
	}

	public override void OnFastForward ()
	{
		manager.EndCurrentEvent (this);
	}

}

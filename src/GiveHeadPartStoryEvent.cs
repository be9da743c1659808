/*
 * Opens InventoryGUIDeadHeadPanel and gives body part bodyPartIndex, but only if the panel doesn't
 * already have it, then ends; fast-forward gives nothing.
 */
using UnityEngine;

public class GiveHeadPartStoryEvent : StoryEvent {

	public int bodyPartIndex;

	public override string description {
		get {
			return bodyPartIndex.ToString ();
		}
	}

	public override void OnEventEnter ()
	{
		if (!InventoryGUIDeadHeadPanel.instance.HasBodyPart (bodyPartIndex)) {
			InventoryGUIDeadHeadPanel.instance.Open ();
			InventoryGUIDeadHeadPanel.instance.GiveBodyPart (bodyPartIndex);
		}
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{
		
	}
}

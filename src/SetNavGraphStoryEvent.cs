/*
 * Finds the character named characterName through CharacterManager, gives its mover the graph
 * navGraph, and ends; fast-forward changes nothing.
 */
using UnityEngine;

public class SetNavGraphStoryEvent : StoryEvent {

	public GraphProvider navGraph;

	public string characterName = "Bertram";

	public override string description {
		get {
			return characterName + " " + navGraph.name;
		}
	}

	public override void OnEventEnter ()
	{
		Character c = CharacterManager.instance.GetCharacter (characterName);
		c.mover.SetGraph (navGraph);
		manager.EndCurrentEvent (this);
	}

	public override void OnFastForward ()
	{

	}
}

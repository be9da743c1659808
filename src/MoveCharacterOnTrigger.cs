/*
 * When the interactive character's foot collider enters, sends the character named in
 * characterToMove walking to destination. If forceDestination is set, on arrival that character
 * then follows a straight two-point path from where it stopped to destination. Only the
 * interactive character triggers this, although a different character may be the one moved.
 */
using UnityEngine;

public class MoveCharacterOnTrigger : MonoBehaviour
{
	public Vector2 destination;
	public string characterToMove = "Gavin";
	public bool forceDestination = true;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "FootCollider") {
			Character character = other.transform.parent.GetComponent<Character>();
			if (CharacterManager.instance.interactiveCharacter == character) {
				MoveCharacter();
			}
		}
	}

	void MoveCharacter()
	{
		Character characterToMove = CharacterManager.instance.GetCharacter(this.characterToMove);
		WalkToPointCharacterAction action = new WalkToPointCharacterAction(characterToMove, destination, true);
		action.onDoneEvent += OnReachedDestination;
		characterToMove.stateMachine.RunAction(action);
	}

	void OnReachedDestination()
	{
		if (forceDestination) {
			Character characterToMove = CharacterManager.instance.GetCharacter(this.characterToMove);
			FollowPathCharacterAction action = new FollowPathCharacterAction(characterToMove, new Vector2[2] {characterToMove.transform.GetPosition2D(), destination});
			characterToMove.stateMachine.RunAction(action);
		}
	}
}

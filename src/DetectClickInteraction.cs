/*
 * Makes the character speak one dialogue on the first interaction and another on each later one,
 * finishing through the base DoInteraction each time. When walkToBeforeInteracting is set, later
 * interactions walk to the point first and speak on arrival through ReachedInteractionAgain.
 */
using UnityEngine;

public class DetectClickInteraction : Interaction
{
	public Dialogue firstInteractionDialogue;
	public Dialogue subsequentInteractionDialogue;
	
	protected override void DoInteraction()
	{
		SpeakCharacterAction speakAction = new SpeakCharacterAction(character, firstInteractionDialogue);
        character.stateMachine.RunAction(speakAction);
		base.DoInteraction();
	}
	protected override void DoInteractionAfterActivated ()
	{
		if(!walkToBeforeInteracting)
		{
			SpeakCharacterAction speakAction = new SpeakCharacterAction(character, subsequentInteractionDialogue);
            character.stateMachine.RunAction(speakAction);
			base.DoInteraction();
		}
		else
		{
			WalkToPointCharacterAction walkAction = CreateWalkAction(null);
            // The speech waits until the walk action signals done.
            walkAction.onDoneEvent += ReachedInteractionAgain;
            character.stateMachine.RunAction(walkAction);
		}
	}

	private void ReachedInteractionAgain()
	{
		SpeakCharacterAction speakAction = new SpeakCharacterAction(character, subsequentInteractionDialogue);
        character.stateMachine.RunAction(speakAction);
		base.DoInteraction();
	}
}

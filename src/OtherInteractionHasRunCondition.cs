/*
 * Allows the interaction only after otherInteraction has activated, and plays the failure dialogue
 * through the interactive character when it has not.
 */
using UnityEngine;

public class OtherInteractionHasRunCondition : InteractionCondition
{
	public Interaction otherInteraction;
	
	public override bool OnCheckInteraction()
	{
        if(!otherInteraction.hasActivated)
        {
            CharacterManager.instance.interactiveCharacter.RunDialogue(dialogueOnFailure);
        }
		return otherInteraction.hasActivated;
	}
}

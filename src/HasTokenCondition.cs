/*
 * Lets the interaction proceed only if TokenManager holds the token; otherwise the interactive
 * character speaks the failure dialogue.
 */
using UnityEngine;

public class HasTokenCondition : InteractionCondition
{
	public string token;
	
	public override bool OnCheckInteraction()
	{
		if(!TokenManager.instance.HasToken(token))
		{
			CharacterManager.instance.interactiveCharacter.RunDialogue(dialogueOnFailure);
			return false;
		}
		return true;
	}
}

/*
 * On an obstacle hit, when no dialogue is running, plays the next DodgeFailed line from one of two
 * dialogue containers.
 */
using UnityEngine;

public class ChaseDialogueOnCollision : ChaseCharacterCollision
{
	const string failedCategoryname = "DodgeFailed";

	public CharacterDialogueContainer dominantDialogueContainer;
	public CharacterDialogueContainer otherDialogueContainer;
	
	public float ChanceForOtherToRun = 10.0f;
	
	bool justRanBertram;
	
	protected override void OnCollided (ChaseCollider collider)
	{
		if (!DialogueManager.instance.IsRunningDialouge) {
			// Integer Random.Range(0, 100) yields 0 to 99, so a value of 10 picks the other
			// container on 11 of 100 rolls; right after the dominant one speaks, the other always
			// speaks next.
			if (Random.Range(0, 100) <= ChanceForOtherToRun || justRanBertram) {
				justRanBertram = false;
				otherDialogueContainer.RunSequentialDialogue(failedCategoryname);
			} else {
				justRanBertram = true;
				dominantDialogueContainer.RunSequentialDialogue(failedCategoryname);
			}
		}
	}
}

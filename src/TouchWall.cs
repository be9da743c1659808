/*
 * A tap on the wall dismisses an active highlight and is consumed. Otherwise it shows a walk
 * highlight at the tapped point and, if there is an interactive character, sends it walking there,
 * deselects any item and closes the inventory.
 */
using UnityEngine;

public class TouchWall : MonoBehaviour
{
	CharacterStateMachine characterStateMachine;
	Character characterToMove;
	
	public void OnTouchEnd (OnTapData data)
	{
		if (HighlightManager.instance.highlighted) {
			HighlightManager.instance.highlighted = false;
			return;
		}
		
		Character character = CharacterManager.instance.interactiveCharacter;
		
		HighlightManager.instance.ShowWalkHighlight(data.worldPosition);
		
		if (character != null) {
			character.stateMachine.RunAction(new WalkToPointCharacterAction(character, data.worldPosition, true));	
			
			// Before deselecting that particular item, its deselect dialogue is switched off.
			if (InventoryManager.instance.IsItemSelected("Gavin")) {
				SelectGavinInteraction.instance.RunDialogueOnDeselect = false;
			}
			InventoryManager.instance.DeselectItem();
			InventoryGUI.instance.CloseInventory();
		}
	}
}

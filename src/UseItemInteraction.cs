/*
 * Interaction that waits for one specific item. A plain tap speaks interactDialogue the first time
 * and furtherInteractDialogue after that, while a selected item goes to OnUseItem. The correct key
 * makes the character speak correctItemDialogue; when that action reports done, the item is marked
 * used and the interaction completes. Any other item falls back to the base wrong-item response.
 * After completion, taps speak dialogueAfterActivated.
 */
using UnityEngine;

public class UseItemInteraction : Interaction
{
    public Dialogue interactDialogue;
    public Dialogue furtherInteractDialogue;
    public Dialogue dialogueAfterActivated;
    public Dialogue correctItemDialogue;
    public string correctItemKey = string.Empty;


    InventoryItem item;
    protected override void DoInteraction()
    {
        // OnTouchEnd skips its own item handling for this type, so a selected item arrives here,
        // after any walk.
        if (InventoryManager.instance.selectedItem != null)
        {
            OnUseItem(InventoryManager.instance.selectedItem);
            InventoryManager.instance.DeselectItem();
            return;
        }

        Dialogue dialogue;

        if (!interactedWithOnce)
        {
            dialogue = interactDialogue;
        }
        else
        {
            dialogue = furtherInteractDialogue;
        }

        // base.DoInteraction is not called here, so hasActivated stays false and later plain taps
        // keep reaching this method.
        interactedWithOnce = true;
        SpeakCharacterAction action = new SpeakCharacterAction(character, dialogue);
        character.stateMachine.RunAction(action);
    }

    protected override void DoInteractionAfterActivated ()
    {
        SpeakCharacterAction action = new SpeakCharacterAction(character, dialogueAfterActivated);
        character.stateMachine.RunAction(action);
    }

    void RightItemUsed(InventoryItem item)
    {
        // Stored so that OnSpeakDone, which is called with no arguments, can report this item as
        // used.
        this.item = item;
        OnReachedinteraction();
    }

    public override bool OnUseItem(InventoryItem item)
    {
        character = CharacterManager.instance.interactiveCharacter;
        print("checking item");

        if (correctItemKey == item.nameLocalisationKey)
        {
            RightItemUsed(item);
            return true;
        }
        else
        {
            // The base result is ignored, so a wrong item always reports false.
            base.OnUseItem(item);
            return false;
        }
    }

    void OnReachedinteraction()
    {        
        // The done handler is attached after RunAction, so it only fires if the action finishes
        // later; the item is used and the interaction completes only then.
        SpeakCharacterAction action = new SpeakCharacterAction(character, correctItemDialogue);
        character.stateMachine.RunAction(action);
        action.onDoneEvent += OnSpeakDone;
    }

    void OnSpeakDone()
    {
        InventoryManager.instance.ItemUsed(item);
        base.DoInteraction();
    }
}

/*
 * When the interaction runs, the character speaks the set dialogue. Once the dialogue is done, the
 * item is added, the interaction completes and the sprite state is switched off.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteStateHandler))]
public class PickUpItemInteraction : Interaction
{
    public string itemNameLocalisationKey;    
    public Dialogue dialogue;

    protected override void DoInteraction()
    {
        // Uses the character field that PointCharacterTowardsInteraction set earlier in the tap.
        SpeakCharacterAction speakAction = new SpeakCharacterAction(character, dialogue);
        speakAction.onDoneEvent += AfterHavingSpoken;
        character.stateMachine.RunAction(speakAction);        
    }

    void AfterHavingSpoken()
    {
        InventoryManager.instance.AddItemByName(itemNameLocalisationKey, true);
        base.DoInteraction();

        GetComponent<SpriteStateHandler>().SetState(false);     
        // A picked-up item takes no more taps, and that is saved with the interaction.
        SetClickable(false);
    }
}

/*
 * Interaction driven by listener components through events. Its tap handler replaces the base one.
 * Once the conditions pass, it marks the object as interacted with, then either hands a selected
 * item to OnUseItem and deselects it, or raises onClick. A plain tap completes it only when no
 * correct item is set. Wrong items go to the onWrongItemUsed listeners, which set the ref flag
 * when one takes the item; if none does, the item's first default dialogue is spoken.
 */
using UnityEngine;

public class ModularInteraction : Interaction
{
    public event System.Action onClick;
    public event OnWrongItemUsed onWrongItemUsed;
    public event System.Action onRightItemUsed;

    public string correctItemName = string.Empty;

    /// <summary>
    /// Skips the base walking and activation flow, so any walk comes from the listeners.
    /// </summary>
    public override void OnTouchEnd(OnTapData data)
    {
        HighlightManager.instance.ShowInteractHighlight(this);
        foreach (InteractionCondition condition in conditions)
        {
            if (!condition.OnCheckInteraction())
                return;
        }

        interactedWithOnce = true;

        if (InventoryManager.instance.selectedItem != null)
        {
            OnUseItem(InventoryManager.instance.selectedItem);

            InventoryManager.instance.DeselectItem();
            return; 
        }
        DoInteraction();
    }

    protected override void DoInteraction()
    {
        if (onClick != null)
            onClick();
        
        {
            // With an empty correctItemName the object completes on click; otherwise it completes
            // only from OnUseItem.
            if (string.IsNullOrEmpty(correctItemName))
                base.DoInteraction();
        }
    }
    protected override void DoInteractionAfterActivated()
    {
        base.DoInteraction();
    }

    public override bool OnUseItem(InventoryItem item)
    {
        print("using item");
        if (item.nameLocalisationKey == correctItemName)
        {
            if (onRightItemUsed != null)
                onRightItemUsed();

            // Set before base.DoInteraction, which sets it again and raises onDoneEvent.
            hasActivated = true;
            if(item.nameLocalisationKey == "Gavin")
            {
                // Stops the deselect handler from also speaking its deny dialogue for this
                // deselection.
                SelectGavinInteraction.instance.RunDialogueOnDeselect = false;
            }
            InventoryManager.instance.DeselectItem();
            base.DoInteraction();
            return true;
        }
        else
        {
            bool handled = false;

            // Every listener sees the same flag, so the first one to handle the item marks it as
            // handled for the rest.
            if (onWrongItemUsed != null)
                onWrongItemUsed(item.nameLocalisationKey, ref handled);

            if (handled && item.nameLocalisationKey == "Gavin")
            {
                SelectGavinInteraction.instance.RunDialogueOnDeselect = false;
            }

            // The "Gavin" item gets no fallback. For other items this reads defaultUseDialogue[0],
            // so that list needs at least one entry.
            if (!handled && item.nameLocalisationKey != "Gavin")
            {
                Character character = CharacterManager.instance.interactiveCharacter;
                character.RunDialogue(item.defaultUseDialogue[0]);
            }

            return false;
        }
    }
}

/*
 * Gates an interaction on a head puzzle held in InventoryGUIDeadHeadPanel. A tap checks the
 * conditions in order, stopping at the first that fails, then either applies the selected
 * inventory item or calls UseHead. The base interaction runs only when the panel reports the head
 * correctly assembled; otherwise the panel opens and the character speaks a dialogue chosen by
 * whether all parts are present. Closing the panel later also completes the interaction if it has
 * not yet activated and the head is now correct.
 */
using UnityEngine;

public class DeadHeadInteraction : Interaction
{
    public Dialogue incompleteHeadDialogue;
    public Dialogue wrongAssembledHeadDialogue;
    public Dialogue onClickDialogue;
    public string correctItem = "DeadHead0";

    public override void Start()
    {
        base.Start();

        // Lets a panel close complete the interaction, which is the path taken when the head is
        // assembled in the panel after a failed tap.
        InventoryGUIDeadHeadPanel.instance.onClose += OnheadPanelClose;
    }
	public override void OnTouchEnd (OnTapData data)
	{
        HighlightManager.instance.ShowInteractHighlight(this);

        foreach (InteractionCondition condition in conditions)
        {
            if (!condition.OnCheckInteraction())
            {
                return;
            }
        }
        // Set only after every condition passes, so a failed condition leaves it unchanged.
        interactedWithOnce = true;

        if (InventoryManager.instance.selectedItem != null)
        {
            OnUseItem(InventoryManager.instance.selectedItem);
            InventoryManager.instance.DeselectItem();
        }
        else
        {
            DoInteraction();
        }
	}

    protected override void DoInteraction()
    {
        UseHead();
    }
    private void UseHead()
    {
        if (InventoryGUIDeadHeadPanel.instance.CorrectlyAssembled)
        {
            base.DoInteraction();
        }
        else
        {
            InventoryGUIDeadHeadPanel.instance.Open();
            if (InventoryGUIDeadHeadPanel.instance.HasAllParts)
            {
                CharacterManager.instance.interactiveCharacter.RunDialogue(wrongAssembledHeadDialogue);
            }
            else
            {
                CharacterManager.instance.interactiveCharacter.RunDialogue(incompleteHeadDialogue);
            }
            InventoryGUIDeadHeadPanel.instance.Open();
        }
    }
    /// <summary>
    /// Runs on every panel close, including ones not started by this interaction, until the
    /// interaction has completed.
    /// </summary>
    private void OnheadPanelClose()
    {
        if (!hasActivated && InventoryGUIDeadHeadPanel.instance.CorrectlyAssembled)
        {
            // Shows the inventory GUI again before the base interaction runs.
            InventoryGUI.instance.SetVisible(true);
            base.DoInteraction();
        }
    }
}

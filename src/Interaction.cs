/*
 * Base class for tappable scene objects. OnTouchEnd is the entry point: it deals with any selected
 * inventory item, turns the character toward the object and checks every condition. It then either
 * walks to the offset point and calls DoInteraction on arrival, or calls it directly; once
 * activated, taps go to DoInteractionAfterActivated. The base DoInteraction only sets the flags
 * and raises onDoneEvent, so subclasses call it when their own work finishes. State is saved as
 * three separator-joined tokens that subclasses extend by appending their own.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider2D))]
public abstract class Interaction : SerialisationBehaviour
{
    /// <summary>
    /// Radius, in world units, of the gizmo circles drawn around walk points.
    /// </summary>
    protected const float walkToThresholdRadius = 0.1f;

    public bool walkToBeforeInteracting;
    public Vector2 pointToWalkToOffset;

    protected Character character;
    /// <summary>
    /// Records that an item was selected when the tap began, so it can be deselected after the tap;
    /// every return path in OnTouchEnd clears it.
    /// </summary>
    bool deselectItem;
    public bool hasActivated { get; protected set; }

    public bool interactedWithOnce { get; protected set; }

    /// <summary>
    /// Every condition must pass before a tap reaches the interaction.
    /// </summary>
    public InteractionCondition[] conditions = new InteractionCondition[0];

    public bool clickable = true;

    public event System.Action onDoneEvent;

    /// <summary>
    /// Per-item dialogue for using a wrong item here, looked up by item key in OnUseItem.
    /// </summary>
    public List<KeyDialogueMapping> wrongItemDialogueMappings = new List<KeyDialogueMapping>();

    /// <summary>
    /// Keeps the saved flag and the collider in step, so the clickable state is saved along with
    /// the interaction.
    /// </summary>
    public void SetClickable(bool clickable)
    {
        this.clickable = clickable;

        collider2D.enabled = clickable;
    }

    public override void Start()
    {
        hasActivated = false;
        interactedWithOnce = false;

        base.Start();

        // Applies the clickable value to the collider after the base start has run.
        SetClickable(clickable);            
    }

    protected virtual string gizmoIconName
    {
        get
        {
            return "Icons/InteractionDefaultIcon.png";
        }
    }

    protected virtual void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, gizmoIconName, true);
    }

    protected virtual void OnDrawGizmosSelected()
    {
        if (walkToBeforeInteracting)
        {
            Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(pointToWalkToOffset + transform.GetPosition2D(), walkToThresholdRadius);
        }
    }

    public virtual void OnTouchEnd(OnTapData data)
    {
        if (InventoryManager.instance.selectedItem != null)
        {
            print(InventoryManager.instance.selectedItem.nameLocalisationKey);
            deselectItem = true;
        }

        HighlightManager.instance.ShowInteractHighlight(this);

        // These are exact type tests, so a subclass of a named type takes the general branches.
        if (this.GetType() != typeof(UseItemInteraction))
        {
            if (this.GetType() == typeof(EnterOtherSceneInteraction))
            {
                // On a doorway, a selected "Gavin" item is deselected without its deny dialogue,
                // and the tap goes on to the door.
                if (deselectItem && InventoryManager.instance.selectedItem.nameLocalisationKey == "Gavin")
                {
                    deselectItem = false;
                    SelectGavinInteraction.instance.RunDialogueOnDeselect = false;
                    InventoryManager.instance.DeselectItem();
                }
            }
            else
            {
                if (this.GetType() != typeof(ModularInteraction))
                {
                    // For other types except ModularInteraction, a selected "Gavin" item is only
                    // deselected and the tap ends.
                    if (deselectItem && InventoryManager.instance.selectedItem.nameLocalisationKey == "Gavin")
                    {
                        deselectItem = false;
                        InventoryManager.instance.DeselectItem();
                        return;
                    }
                }
            }
        }

        if (this.GetType() != typeof(UseItemInteraction) && (this.GetType() != typeof(EnterOtherSceneInteraction)))
        {
            if (InventoryManager.instance.selectedItem != null)
            {
                // OnUseItem returns true only when it started a dialogue; the tap then ends there.
                // Otherwise it falls through to the normal interaction.
                if (OnUseItem(InventoryManager.instance.selectedItem))
                {
                    deselectItem = false;
                    InventoryManager.instance.DeselectItem();
                    return;
                }
            }
        }

        //Point character towards the interaction
        PointCharacterTowardsInteraction();

        foreach (InteractionCondition condition in conditions)
        {
            if (!condition.OnCheckInteraction())
            {
                deselectItem = false;
                return;
            }
        }       

        

        // Before the first activation the interaction may walk first; later taps go to the
        // subclass hook.
        if(!hasActivated)
        {
            if (walkToBeforeInteracting)
            {
                // DoInteraction is passed as the walk's done callback, so it runs only when the
                // character arrives.
                CreateWalkAction(DoInteraction);
            }
            else
            {
                
                DoInteraction();
            }
        }
        else
        {
            DoInteractionAfterActivated();
        }

        // Deselects the item after the interaction, except on these two types.
        if (deselectItem && this.GetType() != typeof(UseItemInteraction) && this.GetType() != typeof(SelectGavinInteraction))
            InventoryManager.instance.DeselectItem();

        deselectItem = false;
    }

    public void PointCharacterTowardsInteraction()
    {
        character = CharacterManager.instance.interactiveCharacter;

        character.mover.StopMovement();
        character.animationController.ChangeState(CharacterAnimationState.Idle);

        //Point character towards the interaction
        Vector2 directionToPoint = transform.GetPosition2D() - character.transform.GetPosition2D();
        Debug.DrawLine(character.transform.GetPosition2D(), character.transform.GetPosition2D() + directionToPoint, Color.red, 1);
        
        // Zeroing y leaves only the horizontal part to set the heading; a target offset of (3, 5)
        // becomes (3, 0).
        directionToPoint.y = 0;
        character.characterHeading.SetHeading(UVector2.GetHeading(directionToPoint));
    }

    /// <summary>
    /// Returns true only when a wrong-item dialogue was started.
    /// </summary>
    public virtual bool OnUseItem(InventoryItem item)
    {
        // The "Gavin" item never gets a wrong-item response here.
        if (item.nameLocalisationKey == "Gavin")
            return false;

        character = CharacterManager.instance.interactiveCharacter;

        // The first mapping with this item key wins, and a mapping takes priority over a random
        // pick from the item's default list.
        KeyDialogueMapping mapping = wrongItemDialogueMappings.Find(delegate(KeyDialogueMapping m) {
            return m.key == item.nameLocalisationKey;
        });


        Dialogue dialogueToRun;

        if (mapping != null)
        {
            dialogueToRun = mapping.dialogue;
        }
        else
        {
            if (item.defaultUseDialogue.Count > 0)
            {
                dialogueToRun = item.defaultUseDialogue.GetRandom();
            }        
            else
            {
                // With neither a mapping nor a default dialogue, logs an error and reports the
                // item as not handled, so the tap continues.
                Debug.LogError("interaction " + this.name + " missed dialogue for item " + item.nameLocalisationKey);
                return false;
            }
        }
            
        character.RunDialogue(dialogueToRun);
        return true;
    }

    /// <summary>
    /// The walk target is the object's position plus pointToWalkToOffset, and callback is attached
    /// to the walk action's onDoneEvent.
    /// </summary>
    public WalkToPointCharacterAction CreateWalkAction(System.Action callback = null)
    {
        character = CharacterManager.instance.interactiveCharacter;

        WalkToPointCharacterAction walkAction = new WalkToPointCharacterAction(character, transform.GetPosition2D() + pointToWalkToOffset, true);

        if (callback != null) walkAction.onDoneEvent += callback;

        character.stateMachine.RunAction(walkAction);

        return walkAction;
    }

    protected virtual void DoInteraction()
    {
        interactedWithOnce = true;
        hasActivated = true;
        if (onDoneEvent != null) onDoneEvent();
    }

    protected virtual void DoInteractionAfterActivated ()
    {
        
    }

    protected override void DeserialiseTokens (string[] tokens)
    {
        // Tokens 0 to 2 are fixed. Subclasses append theirs after these and read them from the end
        // of the array.
        hasActivated = SerialisationUtility.DeserialiseBool(tokens[0]);
        clickable = SerialisationUtility.DeserialiseBool(tokens[1]);
        interactedWithOnce = SerialisationUtility.DeserialiseBool(tokens[2]);
    }

    public override string GetSerialisedString ()
    {
        string toReturn = SerialisationUtility.Serialise(hasActivated);
        toReturn += serialisationSeparator;
        toReturn += SerialisationUtility.Serialise(clickable);
        toReturn += serialisationSeparator;
        toReturn += SerialisationUtility.Serialise(interactedWithOnce);
        return toReturn;
    }

    /// <summary>
    /// Many interactions can exist at the same time.
    /// </summary>
    public override bool IsSingleInstance {
        get {
            return false;
        }
    }
}

/*
 * Base class for components that answer specific wrong items used on a ModularInteraction. Awake
 * adds a handler to onWrongItemUsed. Each handler steps aside if another listener already set the
 * handled flag, and otherwise asks the subclass whether it takes the item. If it does, it claims
 * the item and either walks or just turns the character before calling OnWrongItem.
 */
using UnityEngine;

public abstract class OnWrongItemEventListener : MonoBehaviour
{
    ModularInteraction interaction;

    public bool walkToBeforeExecuting;
    public Vector2 walkDestination;

    /// <summary>
    /// Stored so that OnDone, which the walk action calls with no arguments, knows which item to
    /// pass on.
    /// </summary>
    string itemName;

    protected virtual void Awake()
    {
        // There is no RequireComponent here, so the object must also carry a ModularInteraction.
        interaction = GetComponent<ModularInteraction>();
        interaction.onWrongItemUsed += DetermineIfWalking;
    }

    void DetermineIfWalking(string itemName, ref bool handled)
    {
        if (handled)
            return;

        this.itemName = itemName;

        if (WillHandleWrongItem(itemName))
        {
            handled = true;
        }
        else
        {
            return;
        }

        // handled is always true at this point, so only walkToBeforeExecuting decides.
        if (walkToBeforeExecuting && handled)
        {
            Character character = CharacterManager.instance.interactiveCharacter;
            WalkToPointCharacterAction walkAction = new WalkToPointCharacterAction(character, walkDestination, true);
            walkAction.onDoneEvent += OnDone;
            character.stateMachine.RunAction(walkAction);
        }
        else
        {
          interaction.PointCharacterTowardsInteraction();
          OnDone();
        }
    }

    void OnDone()
    {
        OnWrongItem(itemName);
    }

    protected abstract bool WillHandleWrongItem(string itemName);
    protected abstract void OnWrongItem(string itemName);
}

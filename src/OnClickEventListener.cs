/*
 * Base class for components that react to a ModularInteraction click. Awake subscribes to the
 * interaction's onClick. On a click the character either walks to walkDestination first or acts at
 * once; in both cases it is turned toward the object before DoAction runs.
 */
using UnityEngine;

[RequireComponent(typeof(ModularInteraction))]
public abstract class OnClickEventListener : MonoBehaviour
{
    protected ModularInteraction interaction;

    public bool walkToBeforeExecuting;
    /// <summary>
    /// A world position, not an offset from the object as the interaction's walk point is.
    /// </summary>
    public Vector2 walkDestination;

    protected virtual void Awake()
    {
        interaction = GetComponent<ModularInteraction>();
        interaction.onClick += OnClick;
    }

    void OnClick()
    {
        if (walkToBeforeExecuting)
        {
            Character character = CharacterManager.instance.interactiveCharacter;

            WalkToPointCharacterAction walkAction = new WalkToPointCharacterAction(character, walkDestination, true);
            // DoAction waits for the walk action's done event.
            walkAction.onDoneEvent += WhenReachedWalkDestination;
            character.stateMachine.RunAction(walkAction);
        }
        else
        {
            interaction.PointCharacterTowardsInteraction();
            DoAction();
        }
    }

    void WhenReachedWalkDestination()
    {
        interaction.PointCharacterTowardsInteraction();
        DoAction();
    }

    protected abstract void DoAction();
}

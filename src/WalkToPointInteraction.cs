/*
 * Moves the character to a point offset from the object, blocking touch input and hiding the
 * inventory during the walk. Tokens taken from the touch manager's counter and from the inventory
 * GUI are handed back on arrival. Arrival can make a linked walk interaction clickable and this
 * one unclickable, so such objects can be chained. The running flag is saved as the last token,
 * and if it was true Start restarts the walk. Later taps also restart it.
 */
using UnityEngine;

public class WalkToPointInteraction : Interaction
{
    public WalkToPointInteraction walkInteractionToActivate;
    public bool disableOnReachedDestination = false;
    TokenCounter.Token inputDisabledToken;
    TokenCounter.Token inventoryDisabledToken;

    bool running;

    public override void Start()
    {
        base.Start();
        // A restored running flag means a walk was under way, so it is started again from the
        // character's current position.
        if (running)
        {
            DoInteraction();
        }
    }

    /// <summary>
    /// Replaces the base drawing, so the walk point is shown even when walkToBeforeInteracting is
    /// off.
    /// </summary>
    protected override void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Vector2 pos = transform.GetPosition2D() + pointToWalkToOffset;
        Gizmos.DrawWireSphere(new Vector3(pos.x, pos.y, 0), walkToThresholdRadius);
    }

    protected override void DoInteraction()
    {
        running = true;
 
        inputDisabledToken = TouchManager.instance.disabledTokenCounter.AddToken();
        inventoryDisabledToken = InventoryGUI.instance.AddHideCounter();

        Character character = CharacterManager.instance.interactiveCharacter;
        Vector2 pointToWalkTo = transform.GetPosition2D() + pointToWalkToOffset;

        WalkToPointCharacterAction walkAction = new WalkToPointCharacterAction(character, pointToWalkTo, false);
        walkAction.onDoneEvent += OnReachedDestination;

        character.stateMachine.RunAction(walkAction);
    }

    /// <summary>
    /// Arrival does not call base.DoInteraction, so hasActivated stays false and onDoneEvent is not
    /// raised here.
    /// </summary>
    void OnReachedDestination()
    {
        if (walkInteractionToActivate != null)
        {
            walkInteractionToActivate.SetClickable(true);
        }

        if (disableOnReachedDestination)
        {
            SetClickable(false);
        }

        // Removing these exact tokens gives back only this walk's share of the input block and
        // inventory hiding.
        TouchManager.instance.disabledTokenCounter.RemoveToken(inputDisabledToken);
        InventoryGUI.instance.RemoveHideCounter(inventoryDisabledToken);

        running = false;
    }

    public override string GetSerialisedString ()
    {
        string s = base.GetSerialisedString();
        s += serialisationSeparator;
        s += SerialisationUtility.Serialise(running);
        return s;
    }

    protected override void DeserialiseTokens (string[] tokens)
    {
        base.DeserialiseTokens(tokens);
        running = SerialisationUtility.DeserialiseBool(tokens[tokens.Length - 1]);
    }

    protected override void DoInteractionAfterActivated ()
    {
        DoInteraction();
    }
}

/*
 * Shows an inspect popup when the interaction runs, and completes the interaction only once the
 * popup closes. A triggered flag, saved after the base tokens, records an open popup so that
 * loading a save can hook the close handler again. Later taps either repeat the inspect or speak a
 * denial dialogue.
 */
using UnityEngine;

public class InspectInteraction : Interaction
{
    public InspectPopup inspectPopup;
    public bool RunOnSubsequentClicks;

    public Dialogue subsequentClickDenialDialogue;

    bool triggered = false;

    protected override void DoInteraction()
    {
        //Point character towards the interaction
        PointCharacterTowardsInteraction();
        // Set before the popup opens, so a save taken while it is open records the open state.
        triggered = true;

        inspectPopup.Activate(OnPopupEnded);
    }

    void OnPopupEnded()
    {
        triggered = false;
        // The unsubscribe matches the subscription made in DeserialiseTokens. The base call then
        // sets the activated flags and raises onDoneEvent.
        inspectPopup.OnInspectEnded -= OnPopupEnded;
        base.DoInteraction();
    }

    protected override void DoInteractionAfterActivated ()
    {
        if (RunOnSubsequentClicks)
        {
            if (walkToBeforeInteracting)
            {
                CreateWalkAction(DoInteraction);
            }
            else
            {
                DoInteraction();
            }
        }
        else
        {
            character = CharacterManager.instance.interactiveCharacter;
            character.RunDialogue(subsequentClickDenialDialogue);
        }
    }

    public override string GetSerialisedString ()
    {
        return base.GetSerialisedString() + serialisationSeparator + SerialisationUtility.Serialise(triggered);
    }

    protected override void DeserialiseTokens (string[] tokens)
    {
        base.DeserialiseTokens(tokens);

        // The flag is the last token, after the three base tokens.
        if (SerialisationUtility.DeserialiseBool(tokens[tokens.Length - 1]))
            inspectPopup.OnInspectEnded += OnPopupEnded;
    }
}

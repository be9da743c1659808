/*
 * Makes a character speak a dialogue when the interaction activates, handing DoInteraction to a
 * walk action first when walkToBeforeInteracting is set.
 */
using UnityEngine;

public class SpeakInteraction : Interaction {

    public Dialogue dialogue; // The dialogue the character speaks

    protected override void DoInteraction() {
        // The speak action wraps the interacting character and this dialogue before the
        // character's state machine runs it.
        SpeakCharacterAction speakCharacterAction = new SpeakCharacterAction(character, dialogue);
        character.stateMachine.RunAction(speakCharacterAction);
        base.DoInteraction();
    }

    protected override void DoInteractionAfterActivated() {
        if (walkToBeforeInteracting) {
            // DoInteraction goes in as a callback, so speaking is not started directly here.
            CreateWalkAction(DoInteraction);
        }
        else {
            DoInteraction();
        }
    }

    protected override string gizmoIconName {
        get { return "Icons/SpeakInteractionIcon.png"; }
    }

}

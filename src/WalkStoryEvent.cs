/*
 * Walks a named character to a destination through its state machine and ends the event when the
 * walk action finishes. When the walker is the interactive character, touch input is held off by a
 * token from the disabled-token counter. That token is removed when the destination is reached or
 * when fast-forward takes over.
 */
using System;
using UnityEngine;


[Serializable]
public class WalkStoryEvent : StoryEvent {

    public string characterName = "Bertram";
    public Vector2 destination;

    /// <summary>
    /// Set on entry, so OnFastForward needs OnEventEnter to have run first.
    /// </summary>
    private Character character;
    private WalkToPointCharacterAction walkAction;
    private TokenCounter.Token inputDisableToken;

    public override string description {
        get {
            return characterName + " to " + destination;
        }
    }
    
    public override void OnFastForward() {
        //Action based on walking - stop walking and stop dialogue
        character.stateMachine.ForceIneruptCurrentAction();

        TeleportCharacterAction action = new TeleportCharacterAction(character, destination);
        action.onDoneEvent += OnReachedDestination;
        character.stateMachine.RunAction(action);
        if (inputDisableToken != null) {
            TouchManager.instance.disabledTokenCounter.RemoveToken(inputDisableToken);
        }
    }

    public override void OnEventEnter() {
        character = CharacterManager.instance.GetCharacter(characterName);

        if (character == CharacterManager.instance.interactiveCharacter) {
            // Only the interactive character's walk blocks input; other characters walk while the
            // player keeps control.
            inputDisableToken = TouchManager.instance.disabledTokenCounter.AddToken();
        }

        WalkToPointCharacterAction action = new WalkToPointCharacterAction(character, destination, true);
        // Ending the event waits for this done event rather than happening on entry.
        action.onDoneEvent += OnReachedDestination;
        character.stateMachine.RunAction(action);
    }

    void OnReachedDestination () {

        if (inputDisableToken != null) {
            TouchManager.instance.disabledTokenCounter.RemoveToken(inputDisableToken);
        }
        manager.EndCurrentEvent(this);
    }
}

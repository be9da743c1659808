/*
 * Makes a named character speak a dialogue through its state machine, and ends the event when the
 * speech action finishes. When the dialogue may not be interrupted, the dialogue manager's
 * DialogueNotPausingGame flag is raised on entry and lowered again in EndEvent, so those two steps
 * belong together.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogueStoryEvent : StoryEvent
{
    public Dialogue       dialogue;
    public string         characterName = "Bertram";
    public bool           canBeInterupted = true;

    public override string description
    {
        get {
            // The label shows the first sentence's localisation key after the name, as in name
            // "key". With no dialogue or no sentences it is just the name.
            if (dialogue != null && dialogue.sentences.Count > 0)
            {
                return characterName + " \"" + dialogue.sentences[0].localisationKey + "\"";
            }
            return characterName;
        }
    }


    public override void OnFastForward()
    {
        manager.EndCurrentEvent(this);
    }

    public override void OnEventEnter()
    {
        Character character = CharacterManager.instance.GetCharacter(characterName);

        SpeakCharacterAction action = new SpeakCharacterAction(character, dialogue);
        // EndEvent runs from the action's done event, so the chain moves on only after the speech
        // finishes.
        action.onDoneEvent += EndEvent;
        if (canBeInterupted == false)
        {
            DialogueManager.instance.DialogueNotPausingGame = true;
        }
        character.stateMachine.RunAction(action);
    }

    void EndEvent()
    {
        if (canBeInterupted == false)
        {
            DialogueManager.instance.DialogueNotPausingGame = false;
        }
        manager.EndCurrentEvent(this);
    }

}

/*
 * Teleports a named character by executing a TeleportCharacterAction directly rather than through
 * its state machine, then ends the event. Fast-forwarding does the same.
 */
using UnityEngine;

public class TeleportCharacterStoryEvent : StoryEvent {

    public Vector2 destination;
    public string characterName = "Bertram";

    public override string description
    {
        get
        {
            return characterName + " to " + destination.ToString();
        }
    }

    public override void OnEventEnter ()
    {
        Character character = CharacterManager.instance.GetCharacter(characterName);

        TeleportCharacterAction action = new TeleportCharacterAction(character, destination);
        // The action is executed immediately, so the event ends within the same call.
        action.Execute();
        manager.EndCurrentEvent(this);
    }

    public override void OnFastForward() {
        OnEventEnter();
    }

}

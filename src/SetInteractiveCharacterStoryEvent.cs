/*
 * Activates a character, makes it the interactive character and optionally teleports it to point,
 * then ends the event. Fast-forwarding repeats the same steps.
 */
using UnityEngine;

public class SetInteractiveCharacterStoryEvent : StoryEvent {
    public Character character;
    public Vector2 point;
    public bool moveCharacterToPoint = true;

    public override string description {
        get {
            if (character != null) {
                return character.name;
            }
            return "Not assigned";
        }
    }

    public override void OnEventEnter() {
        character.SetActive(true);
        CharacterManager.instance.SetInteractiveCharacter(character);
        if (moveCharacterToPoint)
            character.mover.Teleport(point);
        manager.EndCurrentEvent(this);
    }

    public override void OnFastForward() {
        OnEventEnter();
    }

}

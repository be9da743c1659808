/*
 * Stops a named character's movement if it has a mover, puts its animation into the Idle state and
 * ends the event at once.
 */
using UnityEngine;

public class SetCharacterToIdleStoryEvent : StoryEvent {

    public string characterName = "Gavin";

    public override string description {
        get {
            return characterName;
        }
    }

    public override void OnEventEnter() {
        Character character = CharacterManager.instance.GetCharacter(characterName);
        // Characters without a mover skip the stop, and only their animation state changes.
        if (character.mover != null)
            character.mover.StopMovement();
        character.animationController.ChangeState( CharacterAnimationState.Idle );
        manager.EndCurrentEvent(this);
    }

    /// <summary>
    /// Fast-forwarding changes nothing for this event.
    /// </summary>
    public override void OnFastForward() {
    }
}

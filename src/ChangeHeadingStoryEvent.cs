/*
 * Sets a named character's facing direction when the event is entered, then ends the event at
 * once. Fast-forwarding does the same.
 */
using UnityEngine;

public class ChangeHeadingStoryEvent : StoryEvent {
    public string characterName = "Bertram";
    public CharacterHeading.Heading heading = CharacterHeading.Heading.E;

    public override string description {
        get {
            return characterName + " - " + heading.ToString();
        }
    }

    public override void OnEventEnter () {
        Character character = CharacterManager.instance.GetCharacter(characterName);
        // The heading enum is cast to int, so SetHeading receives the enum's underlying numeric
        // value.
        character.characterHeading.SetHeading((int)heading);
        manager.EndCurrentEvent(this);
    }

    public override void OnFastForward() {
        OnEventEnter();
    }
}

/*
 * Shows or hides a named character through SetActive, then ends the event at once.
 */
using UnityEngine;

public class SetCharacterStateStoryEvent : StoryEvent {

    public string characterName;
    public bool visible = true;

    public override string description {
        get {
            return characterName + " " + (visible ? "show" : "hide");
        }
    }

    public override void OnEventEnter() {
        Character character = CharacterManager.instance.GetCharacter(characterName);
        character.SetActive(visible);
        manager.EndCurrentEvent(this);
        
    }

    /// <summary>
    /// Fast-forwarding does not apply the visibility change.
    /// </summary>
    public override void OnFastForward() {
    }
}

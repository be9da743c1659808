/*
 * Switches a named character's animation to the Talking state and sets a mood on its
 * TalkStateAnimator, then ends the event. Fast-forwarding repeats the same steps.
 */
using UnityEngine;

public class SetCharacterToPassiveTalkState : StoryEvent {
    public DialogueMood     mood;
    public string           charactername = "Gavin";
    
    public override void OnEventEnter() {
        Character character = CharacterManager.instance.GetCharacter(charactername);
        CharacterAnimationController controller = character.animationController;
        controller.ChangeState(CharacterAnimationState.Talking);
        // The TalkStateAnimator must be on the same object as the character's animation
        // controller.
        controller.GetComponent<TalkStateAnimator>().SetMood(mood);
        manager.EndCurrentEvent(this);
    }

    public override string description {
        get {
            
            // The editor label shows the mood only, not the character name.
            return mood.ToString();
        }
    }


    public override void OnFastForward() {
        OnEventEnter();
    }
}

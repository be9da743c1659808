/*
 * On click, whichever character is currently interactive speaks the set dialogue.
 */
using UnityEngine;

public class OnClickRunDialogue : OnClickEventListener
{
    public Dialogue dialogue;

    protected override void DoAction()
    {
        Character character = CharacterManager.instance.interactiveCharacter;
        character.RunDialogue(dialogue);
    }
}

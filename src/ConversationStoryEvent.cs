/*
 * Runs a conversation on the timeline manager and ends the event when the conversation's end
 * callback fires.
 */
using UnityEngine;

public class ConversationStoryEvent : StoryEvent {
    public Conversation conversation;

    public override string description {
        get {
            return conversation.name;
        }
    }

    public override void OnEventEnter() {
        ConversationTimelineManager.instance.RunConversation(conversation, OnDialogueEnded);
    }

    /// <summary>
    /// Fast-forwarding does nothing, so this event is not ended here.
    /// </summary>
    public override void OnFastForward() {
        
    }

    private void OnDialogueEnded() {
        manager.EndCurrentEvent(this);
    }
}

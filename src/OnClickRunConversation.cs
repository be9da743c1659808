/*
 * On click, starts the set conversation through the timeline manager with no end callback.
 */
using UnityEngine;

public class OnClickRunConversation : OnClickEventListener
{
    public Conversation conversation;

    protected override void DoAction()
    {
        ConversationTimelineManager.instance.RunConversation(conversation, null);
    }
}

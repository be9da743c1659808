/*
 * Holds the story chain until a token is absent. The token manager is checked every frame, and the
 * event ends once HasToken returns false.
 */
using UnityEngine;

public class DoesNotHaveTokenStoryEvent : StoryEvent {

    public string token;
    public override bool hasExitCondition
    {
        get
        {
            return true;
        }
    }

    public override string description {
        get {
            return token;
        }
    }

    public override void OnEventEnter() { }

    public override void OnEventUpdate()
    {
        if(TokenManager.instance.HasToken(token) == false)
        {
            manager.EndCurrentEvent(this);
        }
    }

    public override void OnFastForward()
    {
        // Fast-forwarding ends the event without checking the token.
        manager.EndCurrentEvent(this);
    }
}

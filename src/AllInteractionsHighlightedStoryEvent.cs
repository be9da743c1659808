/*
 * Holds a story chain until the highlight manager reports that all highlights have been shown,
 * then ends this event; fast-forwarding ends it straight away.
 */
using UnityEngine;

public class AllInteractionsHighlightedStoryEvent : StoryEvent {

    public override bool hasExitCondition {
        get { return true; }
    }

    public override void OnStart(StoryEventManager manager) {
        base.OnStart(manager);
        // The handler is subscribed when the chain starts, not on entry, so it can fire before
        // this event is current; EndCurrentEvent then ignores the call.
        HighlightManager.instance.onAllHighlightsShown += OnAllHighlightsShown;
    }

    public override void OnEventEnter() {
    }

    void OnAllHighlightsShown() {
        manager.EndCurrentEvent(this);
    }

    public override void OnFastForward() {
        OnAllHighlightsShown();
    }
}

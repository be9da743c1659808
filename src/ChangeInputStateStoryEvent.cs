/*
 * Switches touch input to the configured state, and optionally the inventory GUI's visibility too,
 * then ends the event at once.
 */
using UnityEngine;

public class ChangeInputStateStoryEvent : StoryEvent {

    public bool state = true;
    public bool affectsGUI = true;

    public override string description {
        get {
            return state ? "Enable" : "Disable";
        }
    }


    public override void OnEventEnter() {
        TouchManager.instance.inputEnabled = state;
        // With affectsGUI false, only touch input changes and the inventory GUI keeps its current
        // visibility.
        if (affectsGUI)
            InventoryGUI.instance.SetVisible(state);
        manager.EndCurrentEvent(this);
    }

    public override void OnFastForward() {
        OnEventEnter();
    }

}

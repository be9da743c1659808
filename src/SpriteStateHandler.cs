/*
 * Shows or hides an object by switching its SpriteRenderer and 2D collider together, and saves
 * that flag so it survives reloads.
 */
using UnityEngine;


public class SpriteStateHandler : SerialisationBehaviour
{
    public bool state = true;

    public override void Start() {
        // base.Start restores the saved state first, so SetState then applies the saved value
        // rather than the inspector value.
        base.Start();
        SetState(state);
    }

    public void SetState(bool state) {
        this.state = state;
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        // Objects that lack a renderer or a collider still store the flag; only the parts present
        // are switched.
        if (sprite != null) {
            sprite.enabled = state;
        }
        if (collider2D != null) {
            collider2D.enabled = state;
        }
    }

    public override bool IsSingleInstance { get { return false; } }

    protected override void DeserialiseTokens(string[] tokens) {
        // An empty first token leaves the inspector value in place.
        if (!string.IsNullOrEmpty(tokens[0]))
            state = SerialisationUtility.DeserialiseBool(tokens[0]);
    }

    public override string GetSerialisedString() {
        return SerialisationUtility.Serialise(state);
    }
}

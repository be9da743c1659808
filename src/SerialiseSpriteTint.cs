/*
 * Saves and restores the colour of the SpriteRenderer on the same object as one ';'-joined colour
 * string, stored under a GUID for each instance.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SerialiseSpriteTint : SerialisationBehaviour {

    public override bool IsSingleInstance { get { return false; } }

    protected override void DeserialiseTokens(string[] tokens) {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // Only the first token is used. The colour string contains no '#', so it reaches this
        // method in one piece.
        spriteRenderer.color = SerialisationUtility.DeserialiseColor(tokens[0]);
    }

    public override string GetSerialisedString() {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        return SerialisationUtility.Serialise(spriteRenderer.color);
    }
}

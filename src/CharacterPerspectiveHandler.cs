/*
 * Fakes depth each frame by copying the character's y position into z. While a scale zone is
 * assigned through currentScaleZone, it also scales the character by the zone's value for its
 * current height and takes the zone's vertical speed modifier. The scale and the modifier are
 * saved and restored as two separator-joined tokens.
 */
using UnityEngine;

public class CharacterPerspectiveHandler : SerialisationBehaviour
{
	Transform cachedTransform;
	Vector3 startScale;
	
	Character character;

	public CharacterScaleZone currentScaleZone {
		get;
		set;
	}
	
	public float currentScale  {
		get;
		private set;
	}
	
	public float verticalSpeedModifier {
		get;
		private set;
	}
	
	void Awake ()
	{
		cachedTransform = transform;
		
		currentScale = 1f;
		verticalSpeedModifier = 1f;
		
		startScale = Vector3.one;

		character = GetComponent<Character> ();
	}

	void SetScale (float scale)
	{
		cachedTransform.localScale = startScale * scale;
	}
	
	void Update()
	{
		Vector3 pos = cachedTransform.position;
		// Without a Character the depth sync always runs; with one, it runs only while the
		// character is both visible and runtime visible, so hidden characters keep their z.
		if (character == null) {
			pos.z = pos.y;
		} else if (character.visible && character.RuntimeVisible) {
			pos.z = pos.y;
		}
		cachedTransform.position = pos;

		// With no zone, the last scale and modifier stay as they were rather than resetting.
		if (currentScaleZone != null) {		
			currentScale = currentScaleZone.GetScale(cachedTransform.position.y);
			verticalSpeedModifier = currentScaleZone.verticalSpeedModifier;
			SetScale(currentScale);		
		}
	}
	
	protected override void DeserialiseTokens (string[] tokens)
	{
		// tokens[0] is the scale and tokens[1] the modifier, in the order GetSerialisedString
		// writes them; the scale is applied at once so a loaded character shows its size straight
		// away.
		currentScale = SerialisationUtility.DeserialiseFloat(tokens[0]);
		verticalSpeedModifier = SerialisationUtility.DeserialiseFloat(tokens[1]);
		SetScale(currentScale);
	}
	
	public override string GetSerialisedString ()
	{
		string serialisedString = SerialisationUtility.Serialise(currentScale);
		serialisedString += serialisationSeparator;
		serialisedString += SerialisationUtility.Serialise(verticalSpeedModifier);
		
		return serialisedString;
	}
	
	public override bool IsSingleInstance {
		get { return false; }
	}
}

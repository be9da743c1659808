using UnityEngine;

public class Character : SerialisationBehaviour {
	
	public Color dialogueColor = Color.white;
	
	[Range(0f, 1f)]
	public float dialogueVolume = 1f;

	public bool visible = true;

	public Vector3 lastActivePosition { get; set; }

	/// <summary>
	/// Hiding moves the character 1000 units along z rather than disabling the object, so
	/// components keep running.
	/// </summary>
	private Vector3 disabledPosition = Vector3.forward * 1000;
	private TokenCounter hideCounter = new TokenCounter();
	
	public bool RuntimeVisible {
		get {
			return hideCounter.Empty;
		}
	}

	/// <summary>
	/// Only the first token saves the position and moves away; later tokens just count, so nested
	/// hides restore once. A character already hidden by SetActive is not moved again.
	/// </summary>
	public TokenCounter.Token AddHideToken() {
		if(hideCounter.Empty && visible) {
			lastActivePosition = transform.position;
			transform.position = transform.position + disabledPosition;
		}
		return hideCounter.AddToken();
	}
	
	public void RemoveHideToken(TokenCounter.Token token) {
		hideCounter.RemoveToken(token);
		
		if(hideCounter.Empty && visible) {
			transform.position = lastActivePosition;
		}
	}
	
	/// <summary>
	/// Separate from hide tokens; the position saved here is the same lastActivePosition that
	/// tokens use, and while a token hides the character the position is left to the tokens.
	/// </summary>
	public void SetActive(bool state) {

		if (visible == state) {
			return;
		}

		if (state && hideCounter.Empty) {
			transform.position = lastActivePosition;
		}
		else if (!state && hideCounter.Empty) {
			lastActivePosition = transform.position;
			transform.position = transform.position + disabledPosition;
		}
		
		visible = state;
	}

	public CharacterStateMachine stateMachine {
		get {
			return GetComponent<CharacterStateMachine>();
		}
	}
	
	public CharacterMover mover {
		get {
			return GetComponent<CharacterMover>();
		}
	}
	
	public CharacterPerspectiveHandler perspectiveHandler {
		get {
			return GetComponent<CharacterPerspectiveHandler>();
		}
	}
	
	public CharacterAnimationController animationController {
		get {
			return GetComponent<CharacterAnimationController>();
		}
	}
	
	public TalkStateAnimator talkStateAnimator {
		get {
			return GetComponent<TalkStateAnimator>();
		}
	}
	
	public CharacterHeading characterHeading {
		get {
			return GetComponent<CharacterHeading>();
		}
	}

	public void RunDialogue(Dialogue dialogue) {
		SpeakCharacterAction action = new SpeakCharacterAction(this, dialogue);
		stateMachine.RunAction(action);
	}

	/// <summary>
	/// lastActivePosition is set before base.Start, which may load saved values over it, and is
	/// then used to place the character.
	/// </summary>
	public override void Start ()
	{
		lastActivePosition = transform.position;

		base.Start();

		if (visible) {
			transform.position = lastActivePosition;
		}
		else {
			transform.position = lastActivePosition + disabledPosition;
		}
	}
	
	protected override void DeserialiseTokens(string[] tokens)
	{
		// Order must match GetSerialisedString: visibility first, then position.
		visible = SerialisationUtility.DeserialiseBool (tokens[0]);
		lastActivePosition = SerialisationUtility.DeserialiseVector3 (tokens[1]);
	}
	
	public override string GetSerialisedString ()
	{
		// A shown character is saved where it stands now.
		if (visible && RuntimeVisible) {
			lastActivePosition = transform.position;
		}
		string serialisedString = SerialisationUtility.Serialise (visible);
		serialisedString += serialisationSeparator;
		serialisedString += SerialisationUtility.Serialise (lastActivePosition);
		
		return serialisedString;
	}
	
	public override bool IsSingleInstance { get { return false; } }
}

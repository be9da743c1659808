/*
 * Drives a character's talking sprite, which is animated either by the lipsync component or by a
 * passive Animator state. Awake saves the sprite's Animator controller and removes the Animator.
 * Going passive adds an Animator back and plays a state named from the mood and the side the
 * character faces. While in the talk state, heading changes mirror the sprite or pick dedicated
 * flipped mouth art.
 */
using UnityEngine;
using Unigayo;

public class TalkStateAnimator : CharacterStateAnimator {
	
	private const string flipped = "Flipped";
	
	private DialogueMood currentMood;
	private bool currentMoodeActive;
	
	private Lipsync2DAnimator lipsyncAnimator;

	private UnityEngine.Vector3 localScale;

	private RuntimeAnimatorController controller;

	public override void Awake()
	{
		localScale = transform.localScale;
		base.Awake ();
		// The controller is saved before the Animator is destroyed, so SetMood can rebuild the
		// Animator later.
		controller = spriteAnimator.runtimeAnimatorController;
		Destroy (spriteAnimator);
		
		// This sprite scale is used as the unflipped scale when mirroring.
		localScale = spriteTransform.localScale;
		lipsyncAnimator = spriteTransform.GetComponent<Lipsync2DAnimator>();
		Destroy (spriteAnimator);
	}
	
	public void SetState(bool state) {
		currentMoodeActive = state;
	}
	
	/// <summary>
	/// Marks the mood as active and removes any Animator so that only the lipsync animator moves
	/// the sprite.
	/// </summary>
	public void PlayLipsyncSequence (LipsyncSequence sequence, float duration)
	{
		currentMoodeActive = true;
		
		if (spriteAnimator != null) {
			Destroy (spriteAnimator);
		}
		
		lipsyncAnimator.Play (sequence, duration, currentMood.ToString ());
	}
	
	public void SetMood(DialogueMood mood) {
		SetMood (mood, currentMoodeActive);
	}
	
	public void SetMood(DialogueMood mood, bool active) {
		
		currentMood = mood;
		currentMoodeActive = active;
		string stateName = "Passive";
		
		stateName += mood.ToString();
		// For a mood named M, facing right gives the state PassiveM_E and facing left gives
		// PassiveM_W.
		string side = characterHeading.horizontalHeading == CharacterHeading.HorizontalHeading.Right ? "E" : "W";
		stateName += "_" + side;
		currentAnimationStateName = stateName;

		// Passive stops the lipsync and plays the Animator state. Active only passes the mood to
		// the lipsync animator.
		if (!active) {
			lipsyncAnimator.Stop ();
			if (spriteAnimator == null) {
				spriteAnimator = spriteTransform.gameObject.AddComponent<Animator>();
			}
			spriteAnimator.runtimeAnimatorController = controller;
			spriteAnimator.Play(stateName);
			
		} else {

			lipsyncAnimator.SetMood (currentMood.ToString ());
		}
	}
	
	protected override string GetSpritePath() {
		return "TalkSprite";
	}

	/// <summary>
	/// Heading is also rechecked every update, so the subscription mainly covers changes made
	/// outside updates.
	/// </summary>
	public override void OnStateEnter() {

		characterHeading.onHeadingChanged += OnHeadingChanged;

		OnHeadingChanged ();
	}
	
	public override void OnStateUpdate() {
		OnHeadingChanged ();
	}
	
	public override void OnStateExit() {
		characterHeading.onHeadingChanged -= OnHeadingChanged;
	}
	
	void OnHeadingChanged ()
	{
		// Facing right restores the saved scale before the early return, so the sprite is
		// unmirrored even without a mouth set.
		if (characterHeading.horizontalHeading == CharacterHeading.HorizontalHeading.Right) {
			spriteTransform.localScale = localScale;
			if (lipsyncAnimator == null || lipsyncAnimator.mouthSet == null) {
				return;
			}
			// Just set the mood, we don't need to flip it
			lipsyncAnimator.SetMood (currentMood.ToString ());
			
		} else {
			
			if (lipsyncAnimator == null || lipsyncAnimator.mouthSet == null) {
				return;
			}
			string flippedMood = currentMood.ToString () + flipped;
			// If we have a flipped mood image for this mood
			if (lipsyncAnimator.mouthSet.HasMood (flippedMood)) {
				lipsyncAnimator.SetMood (flippedMood);
				
			} else {
				// Use the normal mood and flip it
				lipsyncAnimator.SetMood (currentMood.ToString ());
				Vector3 localScaleTmp = localScale;
				localScaleTmp.x *= -1;
				spriteTransform.localScale = localScaleTmp;
			}
		}
	}
}

/*
 * Plays one of eight directional walk animations on the character's walk sprite. A fresh Animator
 * is created from the saved controller when the walk state is entered and destroyed when it is
 * left. Left-facing headings mirror the sprite on x.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterAnimationController))]
public class WalkStateAnimator : CharacterStateAnimator {
	
	private const string facingDirectionName = "facingDirection";
	private const string neutralStateName = "neutral";
	
	/// <summary>
	/// This starts true, and is set true again on exit, so the first update after entering
	/// refreshes the animation even when the character is standing still.
	/// </summary>
	private bool hasChangedToNeutralState = true;
	
	private CharacterMover characterMover;
	private float notMovedDuration;
	
	/// <summary>
	/// Indexed by characterHeading.heading, going clockwise from north. A heading outside 0 to 7
	/// would throw.
	/// </summary>
	private string[] walkStateNames = {"Walk_N", "Walk_NE", "Walk_E", "Walk_SE", "Walk_S", "Walk_SW", "Walk_W", "Walk_NW"};
	
	private RuntimeAnimatorController controller;
	
	public override void Awake() {
		base.Awake();
		
		characterMover = GetComponent<CharacterMover>();
		
		controller = spriteAnimator.runtimeAnimatorController;
		// DestroyImmediate removes the Animator before OnStateEnter adds a new one to the same
		// object.
		DestroyImmediate(spriteAnimator);
	}
	
	protected override string GetSpritePath() {
		return "WalkSprite";
	}
	
	
	public override void OnStateEnter() {
		
		spriteAnimator = spriteTransform.gameObject.AddComponent<Animator>();
		spriteAnimator.runtimeAnimatorController = controller;
		
		characterHeading.onHeadingChanged += OnHeadingChanged;
	}
	
	public override void OnStateUpdate() {
		
		// If we're moving then update animation facing direction
		if (characterMover.isMoving || hasChangedToNeutralState) {
			OnHeadingChanged();
		}

	}
	
	void OnHeadingChanged ()
	{
		currentAnimationStateName = walkStateNames[characterHeading.heading];
		
		if (characterHeading.horizontalHeading == CharacterHeading.HorizontalHeading.Right) {
			// Right-facing headings use the unit scale and left-facing ones mirror x, so Walk_W
			// plays with the sprite mirrored.
			spriteTransform.localScale = Vector3.one;
		}
		else {
			spriteTransform.localScale = new Vector3 (-1f, 1f, 1f);
		}
		
		spriteAnimator.Play (currentAnimationStateName, -1);
		
		hasChangedToNeutralState = false;
	}
	
	public override void OnStateExit() {
		
		characterHeading.onHeadingChanged -= OnHeadingChanged;

		// The neutral state is played before the Animator is destroyed, so the next walk starts
		// from a fresh Animator.
		spriteAnimator.Play(neutralStateName, 0);
		DestroyImmediate(spriteAnimator);

		hasChangedToNeutralState = true;
	}
}

using UnityEngine;

public enum CharacterAnimationState { Idle, Walking, Talking }

/// <summary>
/// Runs one state animator at a time: walking on the walk animator, talking on the talk animator.
/// Only the current state's sprite shows; idle shows the walk sprite, left on its neutral frame.
/// </summary>
public class CharacterAnimationController : MonoBehaviour {
	private CharacterAnimationState state = CharacterAnimationState.Idle;

	void Start() {
		ShowStateSprite();
	}

	public void ChangeState(CharacterAnimationState newState) {
		if (newState == state) {
			return;
		}
		CharacterStateAnimator current = GetStateAnimator(state);
		if (current != null) {
			current.OnStateExit();
		}
		state = newState;
		ShowStateSprite();
		CharacterStateAnimator next = GetStateAnimator(state);
		if (next != null) {
			next.OnStateEnter();
		}
	}

	void Update() {
		CharacterStateAnimator current = GetStateAnimator(state);
		if (current != null) {
			current.OnStateUpdate();
		}
	}

	private CharacterStateAnimator GetStateAnimator(CharacterAnimationState state) {
		switch (state) {
		case CharacterAnimationState.Walking:
			return GetComponent<WalkStateAnimator>();
		case CharacterAnimationState.Talking:
			return GetComponent<TalkStateAnimator>();
		}
		return null;
	}

	private void ShowStateSprite() {
		CharacterStateAnimator shown = GetStateAnimator(state == CharacterAnimationState.Talking ? state : CharacterAnimationState.Walking);
		foreach (CharacterStateAnimator animator in GetComponents<CharacterStateAnimator>()) {
			animator.spriteTransform.gameObject.SetActive(animator == shown);
		}
	}
}

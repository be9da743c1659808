using UnityEngine;

/// <summary>
/// Base of the animators the CharacterAnimationController enters, updates and exits; each drives
/// the Animator on its own sprite child.
/// </summary>
public abstract class CharacterStateAnimator : MonoBehaviour {
	public Transform spriteTransform { get; private set; }
	protected Animator spriteAnimator;
	protected CharacterHeading characterHeading;
	protected string currentAnimationStateName;

	public virtual void Awake() {
		spriteTransform = transform.Find(GetSpritePath());
		spriteAnimator = spriteTransform.GetComponent<Animator>();
		characterHeading = GetComponent<CharacterHeading>();
	}

	protected abstract string GetSpritePath();

	public abstract void OnStateEnter();

	public abstract void OnStateUpdate();

	public abstract void OnStateExit();
}

using UnityEngine;

/// <summary>
/// A hack script that disables gavin interaction while the player is moving
/// </summary>
public class DisableGavinInteractionWhileMoving : MonoBehaviour {
	
	public CharacterMover mover;
	public SelectGavinInteraction gavinInteraction;
	
	/// <summary>
	/// Gavin can be clicked only while the mover is standing still.
	/// </summary>
	void Update() {
		gavinInteraction.SetClickable(!mover.isMoving);
	}
}

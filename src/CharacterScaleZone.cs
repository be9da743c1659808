/*
 * A trigger volume that hands itself to characters entering it and computes a scale by
 * interpolating between farScale and nearScale along y. Colliders tagged FootCollider or
 * AnimalCollider set the zone on their parent's perspective handler when they enter and clear it
 * when they leave.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CharacterScaleZone : MonoBehaviour
{
	public Vector2 farPoint;
	public Vector2 nearPoint;
	
	[Range(0.0f, 1.2f)]
	public float farScale = 1.0f;
	[Range(0.0f, 1.2f)]
	public float nearScale = 1.0f;
	[Range(0.0f, 1.0f)]
	public float verticalSpeedModifier = 1.0f;
	
	float distance;

	string[] tagsToCheckAgainst = new string[] { "FootCollider", "AnimalCollider" };

	/// <summary>
	/// Runs when the component is added or reset in the editor, making the collider a trigger on
	/// layer 14.
	/// </summary>
	void Reset()
	{
		gameObject.layer = 14;
		
		collider.isTrigger = true;
	}
	
	void Start ()
	{
		distance = farPoint.y - nearPoint.y;
	}

	public void OnTriggerEnter (Collider col)
	{
		foreach (string tag in tagsToCheckAgainst) {
			if (col.CompareTag(tag)) {
				print ("scaling character " + col.transform.parent.name);
				
				CharacterPerspectiveHandler handler = col.transform.parent.GetComponent<CharacterPerspectiveHandler>();
				if (handler != null) {
					handler.currentScaleZone = this;				
				}
			}
		}
	}

	public void OnTriggerExit (Collider col)
	{
		// Unlike entry, this stops after the first matching tag.
		foreach (string tag in tagsToCheckAgainst) {
			if (col.CompareTag(tag)) {
				CharacterPerspectiveHandler handler = col.transform.parent.GetComponent<CharacterPerspectiveHandler>();
				if (handler != null) {
					handler.currentScaleZone = null;				
				}
				return;
			}
		}
	}
	
	public float GetScale (float yCoordinate)
	{
		// Example: farPoint.y 10, nearPoint.y 0 and y 4 give (10 - 4) / 10 = 0.6, which is 60
		// percent of the way from farScale to nearScale; y values beyond either point clamp to
		// that end.
		float yDistance = farPoint.y - yCoordinate;
		yDistance /= distance;
		
		yDistance = Mathf.Clamp01 (yDistance);
		
		return Mathf.Lerp (farScale, nearScale, yDistance);
	}
}

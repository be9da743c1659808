/*
 * On awake, tints the sibling SpriteRenderer with a random point on the gradient.
 */
using UnityEngine;

public class SpriteColorRandomizer : MonoBehaviour {
	
	public Gradient gradient;
	
	private void Awake() {
		GetComponent<SpriteRenderer>().color = gradient.Evaluate(Random.Range(0f, 1f));
	}
}

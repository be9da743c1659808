/*
 * On Awake, mirrors the object horizontally half the time by negating its local x scale.
 */
using UnityEngine;

public class RandomXDirection : MonoBehaviour {

	void Awake () {
		if (Random.Range(0, 2) == 1) {
			Vector3 s = transform.localScale;
			s.x *= -1;
			transform.localScale = s;
		}
	}
}

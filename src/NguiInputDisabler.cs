/*
 * Enables this object's BoxCollider while any token is held in disableCounter, re-checking every
 * frame.
 */
using UnityEngine;

public class NguiInputDisabler : MonoBehaviour {

	BoxCollider col;

	public TokenCounter disableCounter = new TokenCounter();

	public static NguiInputDisabler instance {get; private set;}

	void Awake () {
		instance = this;
		col = GetComponent<BoxCollider>();
	}

	void Update () {
		col.enabled = !disableCounter.Empty;
	}
	

}

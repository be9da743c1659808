// Stand-in for the "our games" cross-promotion panel (MoreGameControl), written for this project's scripts.
// The real one fetches the promotion image over the network; here nothing is fetched, so isDone stays as set.
using UnityEngine;

public class MoreGameControl : MonoBehaviour {
	public static MoreGameControl instance { get; private set; }
	public bool isDone;

	void Awake() { instance = this; }

	/// <summary>Shows the fetched promotion image; there is none here.</summary>
	public void UpdateTexture() { }
}

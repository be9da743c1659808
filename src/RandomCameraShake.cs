/*
 * Loops forever: shakes the camera at a random strength for a random time, stops, then stays still
 * for a random time.
 */
using UnityEngine;
using System.Collections;

public class RandomCameraShake : MonoBehaviour {
	
	public CameraShake shaker;
	
	public float minShake = 0.1f;
	public float maxShake = 0.2f;
	public float minTime = 0.1f;
	public float maxTime = 1f;
	
	public float minTimeNoShake = 1f;
	public float maxTimeNoShake = 1f;
	
	// Use this for initialization
	private void Start () {
		StartCoroutine(Shake());
	}
	
	private IEnumerator Shake() {
		while(true) {
			// Float Random.Range includes both ends. The default quiet bounds of 1 and 1 give
			// exactly one second.
			shaker.Shake(Random.Range(minShake, maxShake));
			yield return new WaitForSeconds(Random.Range(minTime, maxTime));
			shaker.Shake(0);
			yield return new WaitForSeconds(Random.Range(minTimeNoShake, maxTimeNoShake));
		}
	}
}

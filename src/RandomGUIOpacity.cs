/*
 * Flickers a panel's alpha forever. It fades from the starting alpha to a random target and back,
 * waits, restores the starting alpha, then pauses before the next flicker.
 */
using UnityEngine;
using System.Collections;

public class RandomGUIOpacity : MonoBehaviour {
	
	public UIPanel panel;
	
	public float minOpacity = 0.9f;
	public float maxOpacity = 1;
	public float minTime = 0.1f;
	public float maxTime = 1f;
	
	public float minTimeNoChange = 1f;
	public float maxTimeNoChange = 1f;
	
	// Use this for initialization
	private void Start () {
		StartCoroutine(RunEffect());
	}
	
	private IEnumerator RunEffect() {
		// Captured once when the effect starts, so later outside changes to the panel's alpha get
		// overwritten.
		float standardAlpha = panel.alpha;
		float alpha;
		while(true) {
			alpha = Random.Range(minOpacity, maxOpacity);
			// Each fade gets half of a random duration, so a draw of 0.6 gives two 0.3-second
			// tweens.
			float time = Random.Range(minTime, maxTime) * 0.5f;
			yield return StartCoroutine(pTween.To(time, t => panel.alpha = Mathf.Lerp(standardAlpha, alpha, t)));
			yield return StartCoroutine(pTween.To(time, t => panel.alpha = Mathf.Lerp(alpha, standardAlpha, t)));
			yield return new WaitForSeconds(Random.Range(minTime, maxTime));
			panel.alpha = standardAlpha;
			yield return new WaitForSeconds(Random.Range(minTimeNoChange, maxTimeNoChange));
		}
	}
}

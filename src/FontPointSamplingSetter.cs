/*
 * At start, switches each listed font's texture to point filtering, so glyphs are sampled without
 * smoothing.
 */
using UnityEngine;

public class FontPointSamplingSetter : MonoBehaviour {

	public Font[] fonts;
	
	// Use this for initialization
	private void Start () {
		foreach(Font font in fonts) {
			font.material.mainTexture.filterMode = FilterMode.Point;
		}
	}
}

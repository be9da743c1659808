/*
 * Sets the particle renderer's sorting layer to layerName when the component is reset in the
 * editor and at start.
 */
using UnityEngine;

public class AssignSortingLayer : MonoBehaviour {
	public string layerName = "Middleground";
	
	private void Reset() {
		particleSystem.renderer.sortingLayerName = layerName;
	}
	
	private void Start () {
		particleSystem.renderer.sortingLayerName = layerName;
	}
}

/*
 * Shrinks a vignette on screens narrower than 16:9 by the ratio of the screen's aspect to 16:9,
 * checking again every frame; at 16:9 or wider it keeps the starting scale.
 */
using UnityEngine;

public class VignetteScaling : MonoBehaviour
{
	private Vector3 startScale;

	private float aspectWidth = 16;
	private float aspectHeight = 9;
	private bool hasRunOnce = false;

	private void Start()
	{
		if(hasRunOnce)
			return;
		startScale = transform.localScale;
		FixAspect();
		hasRunOnce = true;
	}
	private void Update()
	{
		FixAspect();
	}

	private void FixAspect()
	{
		float screenAspect = aspectWidth / aspectHeight;
		float vignetteAspect = (float)Screen.width / (float)Screen.height;

		if(Mathf.Approximately(screenAspect, vignetteAspect) || vignetteAspect > screenAspect)
		{
			transform.localScale = startScale;
			return;
		}
		else if(vignetteAspect < screenAspect)
		{
			// At 4:3 the ratio is 1.333 / 1.778, which gives 0.75 of the starting scale.
			float multiplier = vignetteAspect / screenAspect;
			transform.localScale = startScale * multiplier;
		}
    }
}

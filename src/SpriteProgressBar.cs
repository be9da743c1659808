/*
 * Shows progress by scaling barPivot's x between zero and its starting width, and starts empty.
 * Lerp clamps, so 0.5 gives half width and values past 1 give full width.
 */
using UnityEngine;

public class SpriteProgressBar : MonoBehaviour
{
	public Transform barPivot;
	private Vector3 startScale;

	private void Start()
	{
		startScale = barPivot.localScale;
		SetProgress(0f);
	}

	public void SetProgress(float progress)
	{
		Vector3 scale = startScale;
		scale.x = Mathf.Lerp(0f, startScale.x, progress);
		barPivot.localScale = scale;
	}
}

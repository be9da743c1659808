using UnityEngine;

/// <summary>
/// Pans the camera to a point over a time, easing in and out. It moves by steps, so a shake on the
/// same camera adds to it.
/// </summary>
public class CameraPanner : MonoBehaviour {
	private Vector2 startPoint;
	private Vector2 targetPoint;
	private float panTime;
	private float elapsed;
	private bool panning;

	public void SetTargetPoint(Vector2 point, float time) {
		startPoint = transform.GetPosition2D();
		targetPoint = point;
		panTime = time;
		elapsed = 0;
		panning = true;
	}

	void Update() {
		if (!panning) {
			return;
		}
		Vector2 before = PanPoint();
		elapsed += Time.deltaTime;
		panning = elapsed < panTime;
		transform.SetPosition2D(transform.GetPosition2D() + PanPoint() - before);
	}

	private Vector2 PanPoint() {
		// A pan of no time goes from the start to the target in one step
		float t = panTime > 0 ? Mathf.Clamp01(elapsed / panTime) : panning ? 0f : 1f;
		return Vector2.Lerp(startPoint, targetPoint, t * t * (3f - 2f * t));
	}
}

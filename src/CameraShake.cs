using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: by a steady amount until set to 0, or along a curve of amounts
/// over the curve's length. Each frame's offset is taken back the next frame.
/// </summary>
public class CameraShake : MonoBehaviour {
	public static CameraShake instance { get; private set; }

	private float amount;
	private AnimationCurve curve;
	private float curveTime;
	private Vector2 offset;

	void Awake() {
		instance = this;
	}

	public void Shake(float amount) {
		this.amount = amount;
	}

	public static void Shake(AnimationCurve curve) {
		instance.curve = curve;
		instance.curveTime = 0;
	}

	void LateUpdate() {
		float current = amount;
		if (curve != null) {
			curveTime += Time.deltaTime;
			current = curve.Evaluate(curveTime);
			if (curveTime >= curve.lastTime()) {
				curve = null;
				current = amount;
			}
		}
		Vector2 next = new Vector2(Random.Range(-current, current), Random.Range(-current, current));
		transform.SetPosition2D(transform.GetPosition2D() - offset + next);
		offset = next;
	}
}

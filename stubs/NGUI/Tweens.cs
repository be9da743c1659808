// Stand-in for the UI library's tweens (UITweener, TweenPosition, TweenScale), written for this project's scripts.
// While enabled, tweenFactor runs 0 -> 1 (or back) over duration; the value is from + (to - from) * curve(factor), unclamped.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public AnimationCurve animationCurve;
	public float duration = 1f;
	public float tweenFactor;
	bool forward = true;

	public void Play(bool forward = true) {
		this.forward = forward;
		enabled = true;
	}

	void Update() {
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		tweenFactor = Mathf.Clamp01(tweenFactor + (forward ? step : -step));
		Sample(animationCurve != null ? animationCurve.Evaluate(tweenFactor) : tweenFactor);
		if (forward ? tweenFactor >= 1f : tweenFactor <= 0f) enabled = false;
	}

	protected abstract void Sample(float value);
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	protected override void Sample(float value) { transform.localPosition = from * (1f - value) + to * value; }
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample(float value) { transform.localScale = from * (1f - value) + to * value; }
}

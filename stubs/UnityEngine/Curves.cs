// Stand-in for the engine's AnimationCurve, Keyframe and Gradient (UnityEngine), written for this project's scripts.
using System;

namespace UnityEngine {
	public struct Keyframe {
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) {
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve {
		[SerializeField] Keyframe[] m_Keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() : this(new Keyframe[0]) { }

		public Keyframe[] keys {
			get { return (Keyframe[])m_Keys.Clone(); }
			set { m_Keys = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
		}
		public int length { get { return m_Keys.Length; } }
		public Keyframe this[int i] { get { return m_Keys[i]; } }

		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) {
			float s = (v1 - v0) / (t1 - t0);
			return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
		}

		// Hermite between keys by their tangents (zero tangents ease, slope tangents are linear); clamped outside.
		public float Evaluate(float t) {
			Keyframe[] k = m_Keys;
			if (k.Length == 0) return 0;
			if (t <= k[0].time) return k[0].value;
			// This stub always clamps to the end keys, whereas Unity can also loop or ping-pong
			// outside the keys through preWrapMode and postWrapMode.
			if (t >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 1;
			while (k[i].time < t) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time;
			if (dt <= 0) return b.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
				+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}

	public struct GradientColorKey {
		public Color color; public float time;
		public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
	}

	public struct GradientAlphaKey {
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient {
		[SerializeField] GradientColorKey[] m_Color = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		[SerializeField] GradientAlphaKey[] m_Alpha = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

		public GradientColorKey[] colorKeys { get { return (GradientColorKey[])m_Color.Clone(); } set { m_Color = Sorted(value, k => k.time); } }
		public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])m_Alpha.Clone(); } set { m_Alpha = Sorted(value, k => k.time); } }
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

		static T[] Sorted<T>(T[] keys, Func<T, float> time) {
			T[] r = (T[])keys.Clone();
			Array.Sort(r, (a, b) => time(a).CompareTo(time(b)));
			return r;
		}

		// Blends colour and alpha keys linearly, each clamped at its first and last key.
		public Color Evaluate(float t) {
			Color c = Blend(m_Color, t, k => k.time, k => k.color, Color.Lerp, Color.white);
			c.a = Blend(m_Alpha, t, k => k.time, k => k.alpha, Mathf.Lerp, 1f);
			return c;
		}

		static V Blend<T, V>(T[] keys, float t, Func<T, float> time, Func<T, V> val, Func<V, V, float, V> lerp, V none) {
			if (keys.Length == 0) return none;
			if (t <= time(keys[0])) return val(keys[0]);
			for (int i = 1; i < keys.Length; i++) {
				if (t <= time(keys[i])) {
					float t0 = time(keys[i - 1]), t1 = time(keys[i]);
					// This stub always blends linearly, whereas Unity's Gradient can also use a
					// fixed mode that steps between key values.
					return lerp(val(keys[i - 1]), val(keys[i]), t1 > t0 ? (t - t0) / (t1 - t0) : 1);
				}
			}
			return val(keys[keys.Length - 1]);
		}
	}
}

// Stand-in for the engine's AudioClip and AudioSource (UnityEngine), written for this project's scripts.
// Nothing is heard: a source tracks its play position on unscaled real time, at its pitch.
using System;

namespace UnityEngine {
	public class AudioClip : Object {
		[SerializeField] int m_Samples, m_Frequency = 44100;
		public int frequency { get { return m_Frequency; } }
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
		}
	}

	public class AudioSource : Behaviour {
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1, m_Pitch = 1, m_Spread;
		[SerializeField] bool m_Loop;
		[NonSerialized] bool playing;
		[NonSerialized] float offset, startedAt;

		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float spread { get { return m_Spread; } set { m_Spread = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public AudioClip clip {
			get { return m_Clip; }
			set { if (playing && value != m_Clip) Stop(); m_Clip = value; }
		}
		public float pitch {
			get { return m_Pitch; }
			set { Rebase(); m_Pitch = value; }
		}

		static float now { get { return Time.realtimeSinceStartup; } }
		float position { get { return playing ? offset + (now - startedAt) * m_Pitch : offset; } }
		void Rebase() { offset = position; startedAt = now; }
		// A clip that has played to its end (not looping) stops and rewinds.
		void Settle() {
			if (playing && !m_Loop && (m_Clip == null || position >= m_Clip.length)) { playing = false; offset = 0; }
		}

		public bool isPlaying { get { Settle(); return playing; } }
		public float time {
			get {
				Settle();
				float p = position, len = m_Clip != null ? m_Clip.length : 0;
				return m_Loop && len > 0 ? p % len : p;
			}
			set { offset = value; startedAt = now; }
		}

		// From the start, or from a time set while stopped.
		public void Play() {
			Settle();
			if (m_Clip == null) return;
			if (playing) offset = 0;
			playing = true; startedAt = now;
		}
		public void Stop() {
			if (playing) offset = 0;
			playing = false;
		}
	}
}

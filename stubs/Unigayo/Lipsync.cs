// Stand-in for the lip-sync library (namespace Unigayo), written only from this project's callers
// (DialogueManager, TalkStateAnimator): a sequence of mouth shapes shown over a sentence's duration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unigayo {
	/// <summary>A spoken line's mouth shapes; each key shows shape from time (0..1 of the line) on.</summary>
	[Serializable]
	public class LipsyncSequence {
		[Serializable]
		public class Key {
			public float time;
			public int shape;
		}

		public string key;
		public List<Key> keys = new List<Key>();

		public int ShapeAt(float t) {
			int shape = 0;
			foreach (Key k in keys) if (k.time <= t) shape = k.shape;
			return shape;
		}
	}

	public class LipsyncSequenceDatabase : ScriptableObject {
		public List<LipsyncSequence> sequences = new List<LipsyncSequence>();

		/// <summary>The sequence recorded for key, or null.</summary>
		public LipsyncSequence GetSequence(string key) {
			return sequences.Find(s => s.key == key);
		}
	}

	/// <summary>Mouth sprites per mood; shape 0 is the closed, resting mouth.</summary>
	[Serializable]
	public class MouthSet {
		[Serializable]
		public class Mood {
			public string name;
			public Sprite[] shapes;
		}

		public List<Mood> moods = new List<Mood>();

		public bool HasMood(string mood) { return moods.Exists(m => m.name == mood); }

		public Sprite GetShape(string mood, int shape) {
			Mood m = moods.Find(x => x.name == mood);
			if (m == null || m.shapes == null || m.shapes.Length == 0) return null;
			return m.shapes[Mathf.Clamp(shape, 0, m.shapes.Length - 1)];
		}
	}

	/// <summary>Shows the playing sequence's mouth shapes, in the current mood, on the SpriteRenderer beside it.</summary>
	public class Lipsync2DAnimator : MonoBehaviour {
		public MouthSet mouthSet;
		string mood = "";
		LipsyncSequence sequence;
		float duration, time;

		public void Play(LipsyncSequence sequence, float duration, string mood) {
			this.sequence = sequence;
			this.duration = duration;
			this.mood = mood;
			time = 0f;
			Show();
		}

		public void Stop() {
			sequence = null;
			Show();
		}

		public void SetMood(string mood) {
			this.mood = mood;
			Show();
		}

		void Update() {
			if (sequence == null) return;
			time += Time.deltaTime;
			if (time >= duration) sequence = null;
			Show();
		}

		void Show() {
			SpriteRenderer r = GetComponent<SpriteRenderer>();
			if (r == null || mouthSet == null) return;
			Sprite s = mouthSet.GetShape(mood, sequence == null ? 0 : sequence.ShapeAt(duration > 0f ? time / duration : 1f));
			if (s != null) r.sprite = s;
		}
	}
}

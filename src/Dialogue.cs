using System;
using System.Collections.Generic;

/// <summary>
/// Lines one character speaks in a row; each sentence shows its localised text for its duration.
/// </summary>
[Serializable]
public class Dialogue {
	public List<Sentence> sentences = new List<Sentence>();

	[Serializable]
	public class Sentence {
		public string localisationKey;
		public DialogueMood mood;
		public float duration;
	}
}

/// <summary>
/// Names the talk poses ("Passive" + mood + side) and lip-sync moods; None plays no lip-sync.
/// </summary>
public enum DialogueMood {
	None,
	Happy
}

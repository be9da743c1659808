/*
 * Holds the string tokens the story has granted, reachable through a singleton set in Awake.
 * AddToken ignores empty and duplicate tokens, HasToken returns false for an empty query, and
 * tokens are saved joined by serialisationSeparator.
 */
using UnityEngine;
using System.Collections.Generic;

public class TokenManager : SerialisationBehaviour {

	List<string> tokens = new List<string> ();

	public static TokenManager instance {
		get;
		private set;
	}

	public bool HasToken (string token)
	{
		if (string.IsNullOrEmpty (token)) {
			Debug.LogError ("Tried to search for empty token");
			return false;
		}
		return tokens.Contains (token);
	}

	public void AddToken (string token)
	{
		if (string.IsNullOrEmpty (token)) {
			Debug.LogError ("Tried to add empty token");
			return;
		}
		if (!tokens.Contains (token)) {
			tokens.Add (token);
		}
	}

	private void Awake ()
	{
		instance = this;
	}

	protected override void DeserialiseTokens (string[] tokens)
	{
		// With no tokens the saved string is empty, so an empty first token means nothing to
		// restore.
		if (string.IsNullOrEmpty (tokens [0])) {
			return;
		}

		foreach (string s in tokens) {
			this.tokens.Add (s);
		}
	}

	public override string GetSerialisedString ()
	{
		string s = string.Empty;
		foreach (string t in tokens) {
			s += t;
			s += serialisationSeparator;
		}
		if (!string.IsNullOrEmpty (s)) {
			// For example, tokens a and b build a, separator, b, separator; this cuts the last
			// separator.
			s = s.Remove (s.Length - 1, 1);
		}
		return s;
	}

	public override bool IsSingleInstance {
		get {
			return true;
		}
	}
}

/*
 * Tracks outstanding tokens: AddToken issues a Token with a fresh Guid, and RemoveToken drops a
 * matching one and reports whether it was found. Tokens match by Guid, and Empty is true when none
 * remain.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TokenCounter {

	public bool Empty {
		get {
			return tokens.Count == 0;
		}
	}

	List<Token> tokens = new List<Token> ();

	public Token AddToken ()
	{
		Token t = new Token ();
		tokens.Add (t);
		return t;
	}

	public bool RemoveToken (Token token)
	{
		if (tokens.Contains (token)) {
			tokens.Remove (token);
			return true;
		}
		return false;
	}

	public class Token : IEquatable<Token> {

		public Guid guid = Guid.NewGuid ();

		public bool Equals (Token token)
		{
			return guid == token.guid;
		}
	}
}

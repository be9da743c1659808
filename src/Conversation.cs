using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset of lines spoken in turn, each by the character of that name.
/// </summary>
public class Conversation : ScriptableObject {
	public List<Line> lines = new List<Line>();

	[Serializable]
	public class Line {
		public string characterName;
		public Dialogue dialogue;
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Categories of lines for the character it sits on: a random line, or the next line in turn.
/// </summary>
public class CharacterDialogueContainer : MonoBehaviour {

	public List<Category> categories = new List<Category>();

	[Serializable]
	public class Category {
		public string name;
		public List<Dialogue> dialogues = new List<Dialogue>();
		[NonSerialized]
		public int nextIndex;
	}

	public void RunRandomDialogue (string category) {
		GetComponent<Character>().RunDialogue(GetCategory(category).dialogues.GetRandom());
	}

	/// <summary>
	/// Goes through the category's lines in order and starts over after the last.
	/// </summary>
	public void RunSequentialDialogue (string category) {
		Category c = GetCategory(category);
		GetComponent<Character>().RunDialogue(c.dialogues[c.nextIndex]);
		c.nextIndex = (c.nextIndex + 1) % c.dialogues.Count;
	}

	Category GetCategory (string category) {
		return categories.Find(c => c.name == category);
	}
}

using System;
using UnityEngine;

/// <summary>
/// Runs a conversation's lines one after another, each spoken by its character. A conversation
/// started while another runs ends the old one first (its callback is dropped).
/// </summary>
public class ConversationTimelineManager : MonoBehaviour {

	public event Action onRunConversationStarted;
	public event Action onRunConversationEnded;

	public static ConversationTimelineManager instance { get; private set; }

	Conversation conversation;
	Action onEnded;
	int lineIndex;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// An empty slot (null conversation) just calls onEnded.
	/// </summary>
	public void RunConversation (Conversation conversation, Action onEnded) {
		if (conversation == null) {
			if (onEnded != null) {
				onEnded();
			}
			return;
		}
		if (this.conversation != null && onRunConversationEnded != null) {
			onRunConversationEnded();
		}
		this.conversation = conversation;
		this.onEnded = onEnded;
		lineIndex = -1;
		if (onRunConversationStarted != null) {
			onRunConversationStarted();
		}
		RunNextLine();
	}

	void RunNextLine () {
		lineIndex++;
		if (lineIndex >= conversation.lines.Count) {
			Action callback = onEnded;
			conversation = null;
			onEnded = null;
			if (onRunConversationEnded != null) {
				onRunConversationEnded();
			}
			if (callback != null) {
				callback();
			}
			return;
		}
		Conversation.Line line = conversation.lines[lineIndex];
		Character character = CharacterManager.instance.GetCharacter(line.characterName);
		SpeakCharacterAction action = new SpeakCharacterAction(character, line.dialogue);
		action.onDoneEvent += RunNextLine;
		character.stateMachine.RunAction(action);
	}
}

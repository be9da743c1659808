/*
 * Plays a Dialogue sentence by sentence for one character. Each sentence sets the subtitle key,
 * the character's mood, any voice clips and lipsync sequences, then waits its duration unless
 * Interrupt is called. While it runs, it holds a music duck token and, unless
 * DialogueNotPausingGame is set, a highlight-disable token; both are released at the end. Starting
 * a new dialogue mid-run stops the old one and does its cleanup first. Awake sets the static
 * instance and Start fetches the audio player.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Unigayo;

public class DialogueManager : MonoBehaviour {
	
	private UILabel label;
	private UILocalize localise;

	public List<DialogueAudioMappingContainer> audioContainers;
	public List<LipsyncSequenceDatabase> lipsyncDatabases;

	private AudioPlayer audioPlayer;
	
	public event Action onRunDialogueStarted;
	public event Action onRunDialogueEnded;

	/// <summary>
	/// Set by Interrupt and checked after each frame's yield. It is cleared after every sentence,
	/// so an interrupt skips only the current sentence.
	/// </summary>
	private bool skipCurrentDialoguePiece;

	private Dialogue runningDialogue;
	private Dialogue.Sentence runningSentence;

	private TokenCounter.Token disableHighlightsToken;
	private TokenCounter.Token musicDuckToken;

	private Character lastCharacter;
	private DialogueMood lastMood;

	public bool IsRunningDialouge { get; private set; }
	/// <summary>
	/// When set, the next dialogue leaves highlights enabled. The flag is cleared when a dialogue
	/// finishes normally.
	/// </summary>
	public bool DialogueNotPausingGame { get; set; }

	public static DialogueManager instance { get; private set; }
	public bool SubtitlesEnabled { get; set; }

	private void Awake() {
		instance = this;
		label = GameObject.FindGameObjectWithTag("Dialogue").GetComponent<UILabel>();
		localise = GameObject.FindGameObjectWithTag("Dialogue").GetComponent<UILocalize>();
		
		IsRunningDialouge = false;
		// Subtitles are on only when the saved preference is 1; a missing preference means off.
		SubtitlesEnabled = PlayerPrefs.GetInt(SettingsMenuController.subtitlesEnabledKey, 0) == 1;
	}

	private void Update() {
		// The text stays in the label; only the label is hidden while subtitles are off.
		label.enabled = SubtitlesEnabled;
	}

	private void Start() {
		label.text = string.Empty;
		AudioPool.GetAudioPlayer(out audioPlayer);
	}

	public void Interrupt() {
		skipCurrentDialoguePiece = true;
	}
	
	/// <summary>
	/// Compares by reference with the running dialogue's last sentence, and returns false when no
	/// dialogue runs.
	/// </summary>
	public bool OnLastSentence() {
		if(runningDialogue == null)
			return false;
		if(runningSentence == runningDialogue.sentences.GetLast())
			return true;
		return false;
	}
	
	public void ShowDialogue(Dialogue dialogue, Character character, Action callback = null) {
		// StopAllCoroutines keeps the old coroutine from reaching its own cleanup. Its tokens, the
		// character's last mood and the end event are therefore handled here first.
		if(IsRunningDialouge) {
			if(disableHighlightsToken != null)
				HighlightManager.instance.RemoveDisableToken(disableHighlightsToken);
			if(musicDuckToken != null)
				MusicController.playingInstance.RemoveDuckToken(musicDuckToken);
			if(lastCharacter != null)
				lastCharacter.talkStateAnimator.SetMood(lastMood, false);
			StopAllCoroutines();
			if(onRunDialogueEnded != null)
				onRunDialogueEnded();
		}
		if(!DialogueNotPausingGame)
			disableHighlightsToken = HighlightManager.instance.AddDisableToken();
		musicDuckToken = MusicController.playingInstance.AddDuckToken();
		StartCoroutine(ShowDialogueCoroutine(dialogue, character, callback));
	}

	private IEnumerator ShowDialogueCoroutine(Dialogue dialogue, Character character, Action callback = null) {
		lastCharacter = character;
		IsRunningDialouge = true;
		if(onRunDialogueStarted != null)
			onRunDialogueStarted();
		runningDialogue = dialogue;

		character.animationController.ChangeState(CharacterAnimationState.Talking);

		label.color = character.dialogueColor;
		float volume = character.dialogueVolume;

		skipCurrentDialoguePiece = false;
		
		// A sentence without a localisation key is skipped with no wait, but it still becomes the
		// running sentence.
		foreach(Dialogue.Sentence sentence in dialogue.sentences) {
			audioPlayer.Stop();
			runningSentence = sentence;
			IsRunningDialouge = true;
			if(string.IsNullOrEmpty(sentence.localisationKey))
				continue;
			TalkStateAnimator talkStateAnimator = character.talkStateAnimator;
			talkStateAnimator.SetMood(sentence.mood);
			lastMood = sentence.mood;
				
			// Shows the raw key first, then points the localiser at the same key and asks it to
			// localise.
			label.text = sentence.localisationKey;
			localise.key = sentence.localisationKey;
			localise.Localize();				
			
			float duration = sentence.duration;

			// Every container holding the key plays its clip through the one shared player. The
			// player is stopped at the next sentence or on interrupt.
			foreach(DialogueAudioMappingContainer audioContainer in audioContainers) {
				if(!audioContainer.HasLocalisationKey(sentence.localisationKey))
					continue;
				AudioClip clip = audioContainer.GetClip(sentence.localisationKey);
				audioPlayer.PlayWithoutRelease(clip, volume, 1.0f);
			}

			// Lipsync runs only for sentences with a mood. Each database that has a sequence for
			// the key plays it over the sentence duration.
			if(sentence.mood != DialogueMood.None)
				foreach(LipsyncSequenceDatabase database in lipsyncDatabases) {
					LipsyncSequence sequence = database.GetSequence(sentence.localisationKey);
					if(sequence == null)
						continue;
					talkStateAnimator.PlayLipsyncSequence(sequence, duration);	
				}
			
			float timer = 0;
			// The skip flag is read after each yield, so an interrupt ends the wait the next time
			// the coroutine resumes. With no interrupt, a 2-second sentence at 60 fps waits about
			// 120 frames.
			while(timer < duration) {
				timer += Time.deltaTime;
				yield return 0;
				if(skipCurrentDialoguePiece) {
					talkStateAnimator.SetMood(sentence.mood);
					audioPlayer.Stop();
					break;					
				}
			}
			skipCurrentDialoguePiece = false;
			talkStateAnimator.SetMood(sentence.mood);
		}
		// On a normal end, clears the label and key, raises the end event and runs the callback.
		// Only then does it release the tokens and reset DialogueNotPausingGame.
		IsRunningDialouge = false;
		label.text = string.Empty;
		localise.key = string.Empty;
		if(onRunDialogueEnded != null)
			onRunDialogueEnded();
		if(callback != null)
			callback();
		
		if(disableHighlightsToken != null)
			HighlightManager.instance.RemoveDisableToken(disableHighlightsToken);
		MusicController.playingInstance.RemoveDuckToken(musicDuckToken);
		runningDialogue = null;
		runningSentence = null;
		DialogueNotPausingGame = false;
	}
}

/// <summary>
/// A serialisable pair of a string key and a Dialogue, editable in the inspector.
/// </summary>
[Serializable]
public class KeyDialogueMapping {
	public string key;
	public Dialogue dialogue;
}

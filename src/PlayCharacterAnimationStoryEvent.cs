/*
 * Hides a named character and plays a clip on a sprite animator in its place, with the animator's
 * sprite shown through its SpriteStateHandler. When the clip ends, the character is shown again
 * and the event ends, after a teleport when teleportCharacterAfter is set. With finishImmediadly,
 * the chain moves on while the clip is still playing. The playing flag and playback time are saved
 * so that a reload can resume the clip.
 */
using UnityEngine;

public class PlayCharacterAnimationStoryEvent : StoryEvent {
    public string characterName = "Bertram";
    public float duration = 3f;
    public bool finishImmediadly = false;
    /// <summary>
    /// To be used to control the animator drawing sprites in a background scene
    /// </summary>
    public SpriteAnimator spriteAnimator;
    /// <summary>
    /// The animation to play
    /// </summary>
    public AnimationClip clipToPlay;
    /// <summary>
    /// Loops the clip 
    /// </summary>
    public bool loop;

    public bool teleportCharacterAfter = false;
    public Vector2 teleportDestination;

    /// <summary>
    /// This field is filled only in OnAnimationEnded; OnEventEnter uses a local variable of the
    /// same name.
    /// </summary>
    private Character character;

    private float startTime = 0;
    private bool playing = false;

    public override string description {
        get {
            return characterName + " " + clipToPlay.name;
        }
    }

    public override void OnEventEnter () {

        Character character = CharacterManager.instance.GetCharacter(characterName);
        // The character is hidden while the sprite animator stands in for it.
        character.SetActive(false);

        playing = true;
        spriteAnimator.GetComponent<SpriteStateHandler>().SetState(true);

        // startTime is 0 on a fresh run and the saved playback time after deserialising, so
        // playback resumes from there.
        spriteAnimator.Play(clipToPlay.name, duration, loop, startTime, OnAnimationEnded);
        if (finishImmediadly) {
            manager.EndCurrentEvent(this);
        }
    }

    public override void OnFastForward() {
    }

    public override void OnRewind() {
        // Rewinding clears the saved position, so the next entry plays the clip from its start.
        playing = false;
        startTime = 0;
    }

    /// <summary>
    /// Writes "playing%time", e.g. "true%1.25"; the live playback time is read on a save made
    /// while the clip plays.
    /// </summary>
    public override string GetSerialisedString() {
        string data = SerialisationUtility.Serialise(playing);
        data += serialisationSeparator;

        if (playing) {
            // The playback time is read only while playing; otherwise the last stored startTime is
            // written.
            startTime = spriteAnimator.PlaybackTime;
        }
        data += SerialisationUtility.Serialise (startTime);

        return data;
    }

    public override void DeserialiseTokens(string[] tokens) {
        playing = SerialisationUtility.DeserialiseBool(tokens[0]);
        startTime = SerialisationUtility.DeserialiseFloat(tokens[1]);
        // A save made while a finishImmediadly clip was playing replays it from startTime when
        // loaded.
        if (playing && finishImmediadly)
        OnEventEnter();
    }

    void OnAnimationEnded() {
        spriteAnimator.GetComponent<SpriteStateHandler>().SetState(false);
        character = CharacterManager.instance.GetCharacter(characterName);
        character.SetActive(true);
        playing = false;


        // With teleportCharacterAfter set, the event ends from the teleport action's done event
        // through AfterTeleport, not here.
        if (teleportCharacterAfter) {
            TeleportCharacterAction action = new TeleportCharacterAction(character, teleportDestination);
            action.onDoneEvent += AfterTeleport;
            character.stateMachine.RunAction(action);
        }
        else {
            manager.EndCurrentEvent(this);
        }
    }

    void AfterTeleport() {
        manager.EndCurrentEvent(this);
    }
}

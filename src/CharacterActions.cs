/*
 * Characters are driven by small action objects, each of which finishes by firing onDoneEvent.
 * CharacterStateMachine runs one action at a time, and some actions start other actions of their
 * own. Actions that move a character set the Walking animation before moving and set Idle once the
 * move is done. Some actions finish inside Execute and others finish later, when the callback they
 * handed to the mover or the dialogue system is invoked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterAction {
	protected Character character;
	
	/// <summary>
	/// Subscribers include the state machine and any parent action that is waiting for this one to
	/// finish.
	/// </summary>
	public event Action onDoneEvent;
	
	public CharacterAction(Character character) {
		this.character = character;
	}
	
	/// <summary>
	/// Actions can be interrupted unless they override this. The state machine checks it before
	/// replacing a running action.
	/// </summary>
	public virtual bool Interuptable { get { return true; } }

	public virtual void Execute() {
	}
	
	public virtual void Execute(Action onDoneEvent) {
		
	}
	
	/// <summary>
	/// The null check covers an action that no one subscribed to.
	/// </summary>
	protected void OnDone() {
		if (onDoneEvent != null) {
			onDoneEvent();
		}
	}

	/// <summary>
	/// The base does nothing, so an interrupted action keeps going unless a subclass overrides
	/// this.
	/// </summary>
	public virtual void Interupt() { 
	}
}

/// <summary>
/// Teleports to startPoint and then walks to the destination without allowing interruption. Each
/// step is run directly and chained through its onDoneEvent, not through the state machine.
/// </summary>
public class EnterSceneCharacterAction : CharacterAction {
	private CharacterMover mover;
	private Vector2 walkDestination;
	private Vector2 startPoint;
	
	public EnterSceneCharacterAction(Character character, Vector2 startPoint, Vector2 destination) : base(character) {
		mover = character.gameObject.GetComponent<CharacterMover>();
		walkDestination = destination;
		this.startPoint = startPoint;
	}
	
	public override void Execute() {
		TeleportCharacterAction action = new TeleportCharacterAction(character, startPoint);
		action.onDoneEvent += OnTeleportFinished;
		action.Execute();
	}
	
	void OnTeleportFinished ()
	{
		WalkToPointCharacterAction action = new WalkToPointCharacterAction(character, walkDestination, false);
		action.onDoneEvent += OnWalkFinished;
		action.Execute();
	}
	
	/// <summary>
	/// Idle is set again here, after the walk's own Idle handler, before this action reports done.
	/// </summary>
	void OnWalkFinished ()
	{
		character.animationController.ChangeState(CharacterAnimationState.Idle);
		
		OnDone();
	}
}

/// <summary>
/// Walks a fixed list of points through the mover rather than finding a route.
/// </summary>
public class FollowPathCharacterAction : CharacterAction {

	private Vector2[] path;
	
	// Distance at which two locations are considered to be the same
	private const float sameLocationThreshold = 0.1f;
	
	public FollowPathCharacterAction (Character character, Vector2[] path) : base(character) {
		this.path = path;
	}
	
	public override void Execute()
	{
		// The path must hold at least one point. If the character stands within 0.1 of the last
		// point, for example 0.05 away, the action finishes at once without changing the
		// animation.
		if ((character.transform.GetPosition2D () - path[path.Length - 1]).magnitude < sameLocationThreshold)
		{
			OnDone ();
			return;
		}
		
		// This handler is attached only when a walk really starts, so Idle is set only after a
		// real walk.
		onDoneEvent += OnReachedDestination;
		character.animationController.ChangeState (CharacterAnimationState.Walking);
		
		character.mover.FollowHardcodedPath (path, OnDone);
	}
	
	void OnReachedDestination ()
	{
		character.animationController.ChangeState(CharacterAnimationState.Idle);
	}
}

/// <summary>
/// Runs its actions one after another through the character's state machine. Each child's done
/// event moves on to the next child, and the last one fires this action's own OnDone.
/// </summary>
public class SequentialCharacterAction : CharacterAction {

	private List<CharacterAction> actions;
	private int currentActionIndex = 0;
	
	/// <summary>
	/// The list must hold at least one action, because the first is started from the constructor,
	/// not from Execute.
	/// </summary>
	public SequentialCharacterAction (Character character, List<CharacterAction> actions) : base(character) {
		this.actions = actions;
		
		foreach (CharacterAction action in actions) {
			action.onDoneEvent += OnActionDone;
		}
		
		// Start first action
		character.stateMachine.RunAction(actions[currentActionIndex]);
	}
	
	/// <summary>
	/// Given three actions, the index goes 1, 2, 3. On reaching 3 it equals Count, so the sequence
	/// reports done.
	/// </summary>
	void OnActionDone ()
	{
		currentActionIndex++;
		if (currentActionIndex < actions.Count) {
			// Start next action
			character.stateMachine.RunAction(actions[currentActionIndex]);
		}
		else {
			OnDone();
		}
	}
}

public class SpeakCharacterAction : CharacterAction {
	private Dialogue dialogue;
	
	public SpeakCharacterAction(Character character, Dialogue dialogue) : base(character) {
		this.dialogue = dialogue;
	}
	
	/// <summary>
	/// The Talking state is set first. OnDone is handed to the dialogue manager as the callback, so
	/// the action ends whenever the dialogue calls it.
	/// </summary>
	public override void Execute() {
		
		character.animationController.ChangeState(CharacterAnimationState.Talking);
		
		DialogueManager.instance.ShowDialogue(dialogue, character, OnDone);
	}
}

public class TeleportCharacterAction : CharacterAction {
	private CharacterMover mover;
	private Vector2 destination;
	
	public TeleportCharacterAction(Character character, Vector2 destination) : base(character) {
		mover = character.gameObject.GetComponent<CharacterMover>();
		this.destination = destination;
	}
	
	/// <summary>
	/// A teleport is instant, so the action finishes inside Execute.
	/// </summary>
	public override void Execute() {
		mover.Teleport(destination);
		
		OnDone();
	}
}

public class WalkToPointCharacterAction : CharacterAction {
	
	private Vector2 destination;
	private bool interruptable;

	public WalkToPointCharacterAction(Character character, Vector2 destination, bool interruptable) : base(character) {
		this.destination = destination;
		this.interruptable = interruptable;
		
		// Attached in the constructor, so Idle is set on every finish, including the early returns
		// in Execute.
		onDoneEvent += OnReachedDestination;
	}
	
	public override bool Interuptable { get { return interruptable; } }
	
	/// <summary>
	/// The mover's WarrantsMove decides whether the target is far enough away to walk to. If not,
	/// the action finishes at once.
	/// </summary>
	public override void Execute() {
		// A hidden character does not walk; the action finishes at once.
		if (!character.visible) {
			OnDone();
			return;
		}
		
		// If does not need to move to point
		if (!character.mover.WarrantsMove (destination))
		{
			OnDone();
			return;
		}
		
		character.animationController.ChangeState(CharacterAnimationState.Walking);

		character.mover.MoveToPoint(destination, OnDone);
	}

	void OnReachedDestination ()
	{
		character.animationController.ChangeState(CharacterAnimationState.Idle);
	}
	
	/// <summary>
	/// Only stops the mover and fires no OnDone, so no Idle is set here.
	/// </summary>
	public override void Interupt ()
	{
		character.mover.StopMovement();
	}
}

/*
 * Base for story-chain steps held as ScriptableObjects. A step receives its manager in OnStart, so
 * overrides must call the base, and it ends itself through manager.EndCurrentEvent. Only
 * OnEventEnter and OnFastForward are required; the other hooks default to doing nothing.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class StoryEvent : ScriptableObject {

	protected StoryEventManager manager;

	public const char serialisationSeparator = '%';

	public virtual string description {
		get {
			return "No Description";
		}
	}

	public virtual bool hasExitCondition {
		get {
			return false;
		}
	}

	public virtual void OnStart (StoryEventManager manager)
	{
		this.manager = manager;
	}

	public abstract void OnEventEnter ();

	public virtual void OnEventUpdate ()
	{
		
	}

	public abstract void OnFastForward ();

	public virtual void OnRewind ()
	{
		
	}

	public virtual void DeserialiseTokens (string[] tokens)
	{
		
	}

	public virtual string GetSerialisedString ()
	{
		return " ";
	}
}

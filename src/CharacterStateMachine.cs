using UnityEngine;

public class CharacterStateMachine : MonoBehaviour {
	
	private CharacterAction currentAction;
	
	private bool actionRunning = false;

	/// <summary>
	/// Returns false and leaves the running action alone when it cannot be interrupted; otherwise
	/// interrupts it and starts the new one.
	/// </summary>
	public bool RunAction(CharacterAction action) {
		if (actionRunning && !currentAction.Interuptable) {
			return false;
		}
		
		if (actionRunning) {
			currentAction.Interupt();
		}
		
		actionRunning = true;
		currentAction = action;
		currentAction.onDoneEvent += () => { if (currentAction == action) OnActionDone(); };
		currentAction.Execute();
		
		return true;
	}
	
	// Forcibly stop current action and run the next ignoring interupt mechanism
	public void ForceIneruptCurrentAction () {
		currentAction.Interupt();
		OnActionDone();
	}
	
	// Stop any process it is currently doing and prepare to run new action
	public bool InteruptCurrentAction () {
		if (!actionRunning) {
			return true;
		}
		
		if (currentAction.Interuptable)
		{
			currentAction.Interupt();
			OnActionDone();
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only the current action's OnDone gets here; a later one from an interrupted action is
	/// ignored.
	/// </summary>
	void OnActionDone ()
	{
		actionRunning = false;
		currentAction = null;
	}
}

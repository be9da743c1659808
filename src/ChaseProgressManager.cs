using UnityEngine;

/// <summary>
/// Chase progress from 0 to 1: a dodge raises it, a hit lowers it. At 0 the chase fails and the
/// level is played again; at 1 it succeeds.
/// </summary>
public class ChaseProgressManager : MonoBehaviour
{
	public static ChaseProgressManager instance { get; private set; }
	
	public float progress { get; private set; }
	public int timesFailed { get; private set; }
	
	public float startProgress = 0.5f;
	public float dodgeGain = 0.1f;
	public float hitLoss = 0.25f;
	public float timeBeforeRetry = 3.0f;
	
	public event System.Action<float> onDodgeSuccesful;
	public event System.Action<float> onDodgeFailed;
	public event System.Action onChaseFailed;
	public event System.Action onChaseSuccesful;
	
	bool ended;
	
	void Awake ()
	{
		instance = this;
		progress = startProgress;
		
		// Failures of earlier tries of this chase, carried across the reload.
		if (ChaseFailureMessage.GetMessage () != null) {
			timesFailed = ChaseFailureMessage.GetMessage ().timesFailed;
		}
	}
	
	public void OnDodge (bool succeeded)
	{
		if (ended) {
			return;
		}
		
		if (succeeded) {
			progress = Mathf.Min (progress + dodgeGain, 1);
			if (onDodgeSuccesful != null) {
				onDodgeSuccesful (progress);
			}
			if (progress >= 1) {
				ended = true;
				if (onChaseSuccesful != null) {
					onChaseSuccesful ();
				}
			}
		} else {
			progress = Mathf.Max (progress - hitLoss, 0);
			if (onDodgeFailed != null) {
				onDodgeFailed (progress);
			}
			if (progress <= 0) {
				ended = true;
				timesFailed++;
				ChaseFailureMessage.CreateMessage (timesFailed);
				if (onChaseFailed != null) {
					onChaseFailed ();
				}
				Invoke ("Retry", timeBeforeRetry);
			}
		}
	}
	
	void Retry ()
	{
		LevelLoadManager.LoadLevel (Application.loadedLevelName, false);
	}
}

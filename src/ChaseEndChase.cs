/*
 * Ends the chase when a collider tagged tagToTriggerOn enters: removes the progress manager,
 * disables the dodge handler and loads sceneToGoTo after timeBeforeNextLevel seconds. Colliders
 * with any tag in tagToTriggerAnimationsOn switch their mover to flee mode. A successful chase
 * sets the wave difficulty to levelCompleteDifficulty.
 */
using UnityEngine;
using System.Collections;

public class ChaseEndChase : MonoBehaviour
{
	public string tagToTriggerOn = "Oranges";
	public string[] tagToTriggerAnimationsOn;
	public string sceneToGoTo = string.Empty;
	private bool activated;
	
	public int levelCompleteDifficulty = 4;
	
	public float timeBeforeNextLevel = 4.0f;
	
	void Start()
	{
		ChaseProgressManager.instance.onChaseSuccesful += OnChaseSuccesful;	
	}
	
	void OnChaseSuccesful()
	{
		ChaseSequence.ChaseWaveSpawner.instance.SetDifficulty(levelCompleteDifficulty);
	}
	
	void OnTriggerEnter2D (Collider2D other)
	{
		// activated limits the end sequence to the first matching entry.
		if (other.tag == tagToTriggerOn && !activated) {
			activated = true;
			// Destroying the component removes only ChaseProgressManager, leaving its game object
			// in place.
			Destroy (ChaseProgressManager.instance);
			ChaseDodgeHandler chaseDodgeHandler = (ChaseDodgeHandler)GameObject.FindObjectOfType (typeof(ChaseDodgeHandler));
			StartCoroutine(WaitThenGotoNextScene());
			
			chaseDodgeHandler.enabled = false;
		}
		
		// This runs on every entry, even after activation.
		foreach (string t in tagToTriggerAnimationsOn) {
			if (other.CompareTag(t)) {		
				other.GetComponent<ChaseSequence.ChaseCharacterMover>().SetToFleeMode();
			}
		}
	}
	
	IEnumerator WaitThenGotoNextScene()
	{
		yield return new WaitForSeconds(timeBeforeNextLevel);
		LevelLoadManager.LoadLevel(sceneToGoTo, false);
	}
}

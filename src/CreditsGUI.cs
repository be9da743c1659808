/*
 * Scrolls the credits roll upward until it has moved creditLength, waits, then loads the main
 * menu; a mouse click jumps straight there. When a ShowNewspaperMessage object exists on load, the
 * run counts as finished and that object is destroyed. Leaving then also destroys the
 * serialisation and save-info objects and creates a reset-save message.
 */
using UnityEngine;
using System.Collections;

public class CreditsGUI : MonoBehaviour {
	
	private bool reachedEndOfGame = false;
	public string newspaperBoyCharacterName;
	public Dialogue newspaperBoyDialogue;
	private float duration;
	public Transform creditsRoll;
	public float rumpusLogoStayDuration = 1.5f;
	public float scrollSpeed = 30;
	public float creditLength = 1500;
	
	private void Awake() {
		var showNewspaperMessage = FindObjectOfType<ShowNewspaperMessage>();
		if(showNewspaperMessage != null) {
			reachedEndOfGame = true;
			Destroy(showNewspaperMessage.gameObject);
		}
		StartCoroutine(ShowCredits());
	}

	private void Update() {
		if(Input.GetMouseButtonDown(0))
			EndOfCredits();
	}
	
	IEnumerator ShowCredits() {
		float progress = 0;
		// Distance builds up from frame time, so the scroll speed does not depend on frame rate.
		// At speed 30 and length 1500 it lasts about 50 seconds.
		while(progress <= creditLength) {
			float distance = scrollSpeed * Time.deltaTime;
			progress += distance;
			creditsRoll.localPosition += Vector3.up * distance;
			yield return 0;
		}
		yield return new WaitForSeconds(rumpusLogoStayDuration);
		EndOfCredits();
	}
	
	private void EndOfCredits() {
		if(reachedEndOfGame) {
			ResetSaveGameMessage.CreateMessage();
			Destroy(SerialisationManager.instance.gameObject);
			if(SaveGameInfoHandler.instance != null)
				Destroy(SaveGameInfoHandler.instance.gameObject);
		}
		LevelLoadManager.LoadLevel("MainMenu", false);
	}
}

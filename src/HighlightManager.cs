 /*
  * At Awake, creates one zero-alpha highlight for each Interaction in the scene, choosing a prefab
  * by the interaction's type name or else the standard category, plus one walk highlight.
  * Highlights play on click, hover, walk and show-all requests, each with its own scale and alpha
  * curves. A token counter gates everything: while any disable token is held, show requests return
  * early and Update drops the hover. Pressing H toggles a static flag that holds an extra token
  * for screen captures.
  */
 using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HighlightManager : MonoBehaviour {
	
	public TouchPromptCircle walkHighlightPrefab;
	
	private TouchPromptCircle walkHighlight;
	
	public AudioClip singleTapClip;
	public float singleTapVolume;
	
	public string standardHighlightCategoryName;
	
	public List<HighlightCategory> highlightCategories = new List<HighlightCategory>();
	
	private List<HighlightPair> interactHighlightPairs = new List<HighlightPair>();
	
	public HighlightAnimation walkAnimation;
	public HighlightAnimation hoverAnimation;
	public HighlightAnimation clickAnimation;
	
	public HighlightAnimation showAllAnimation;
	public HighlightAnimation hideAllAnimation;
	public HighlightAnimation hideAllHoverAnimation;
	public HighlightAnimation hideAllExitHoverAnimation;
	
	public float showAllHighlightsDelay = 0.05f;
	
	public event Action onAllHighlightsShown;
	
	private bool showingAllHighlights;
	
	/// <summary>
	/// Highlights are allowed only while no token is held. Each caller that adds a token must
	/// remove that same token to allow them again.
	/// </summary>
	private TokenCounter hideTokens = new TokenCounter();
	public TokenCounter.Token AddDisableToken() {
		return hideTokens.AddToken();
	}
	public void RemoveDisableToken(TokenCounter.Token token) {
		hideTokens.RemoveToken(token);
	}
	
	private Interaction hoveredInteraction;

	public static HighlightManager instance { get; private set; }
	
	TokenCounter.Token screenCabToken;
	
	public bool highlighted;
	
	/// <summary>
	/// Static, so the screen-capture toggle survives scene loads; Start adds the token again for
	/// the new manager.
	/// </summary>
	private static bool highlightsDisabledForScreenCap;
	
	[Serializable]
	public class HighlightCategory {
		public string interactionTypeName;
		public TouchPromptCircle highlightPrefab;
	}
	
	[Serializable]
	public class HighlightAnimation {
		
		public AnimationCurve scaleCurve;
		public AnimationCurve alphaCurve;
		
	}
	
	private class HighlightPair {
		public Interaction interaction;
		public TouchPromptCircle highlight;
		
		public HighlightPair(Interaction interaction, TouchPromptCircle highlight) {
			this.interaction = interaction; 
			this.highlight = highlight;
		}
	}

	private void Awake() {
		instance = this;
		// Only interactions present at Awake get a highlight, and later lookups find only these.
		Interaction[] interactions = (Interaction[])FindObjectsOfType(typeof(Interaction));
		Transform parent = new GameObject("Highlights").transform;
		foreach(Interaction interaction in interactions) {
			// Matches the type name first, then falls back to the standard category. A category
			// named standardHighlightCategoryName must exist for any interaction type without its
			// own.
			HighlightCategory highlightCategory = highlightCategories.Find(c => c.interactionTypeName == interaction.GetType().ToString());
			if(highlightCategory == null)
				highlightCategory = highlightCategories.Find(c => c.interactionTypeName == standardHighlightCategoryName);
			TouchPromptCircle highlightPrefab = (TouchPromptCircle)Instantiate(highlightCategory.highlightPrefab);
			highlightPrefab.gameObject.name = interaction.name + "Highlight";
			highlightPrefab.transform.parent = parent;
			highlightPrefab.GetSpriteRenderer().color = new Color(1, 1, 1, 0);
			interactHighlightPairs.Add(new HighlightPair(interaction, highlightPrefab));
		}
		
		walkHighlight = (TouchPromptCircle)Instantiate(walkHighlightPrefab);
		walkHighlight.transform.parent = parent;
		
	}

	private void Start() {
		StartCoroutine(CheckForInput());
		if(highlightsDisabledForScreenCap)
			screenCabToken = AddDisableToken();
	}
	
	/// <summary>
	/// Polls for the H key every frame. DisableAllHighlights stops this loop as well, since it
	/// stops all coroutines.
	/// </summary>
	private IEnumerator CheckForInput() {
		while(true) {
			if(Input.GetKeyDown(KeyCode.H)) {
				highlightsDisabledForScreenCap = !highlightsDisabledForScreenCap;
				if(highlightsDisabledForScreenCap) 
					screenCabToken = AddDisableToken();
				else {
					RemoveDisableToken(screenCabToken);
					screenCabToken = null;
				}
			}
			yield return 0;
		}
	}

	public void ShowWalkHighlight(Vector2 worldPos) {
		if(!hideTokens.Empty)
			return;
		walkHighlight.ShowPrompt(worldPos, walkAnimation);
	}

	private void Update() {
		// While input is disabled or any token is held, the current hover is dropped every frame
		// and nothing else is checked.
		if((TouchManager.instance != null && TouchManager.instance.InputDisabled) || !hideTokens.Empty) {
			instance.DisableHoverInteractHighlight(hoveredInteraction);
			return;
		}
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// All 2D colliders along the mouse ray are checked, not only the nearest one.
		RaycastHit2D[] hit = Physics2D.RaycastAll(ray.origin, ray.direction);
		
		bool hasHitInteraction = false;
		foreach(RaycastHit2D raycastHit in hit) {
			Interaction interaction = raycastHit.collider.GetComponent<Interaction>();
			// A hover starts only when nothing is hovered, the left button is held and all
			// highlights are shown. With several interactions under the mouse, the first hit
			// becomes hovered and the rest are skipped, because hoveredInteraction is then set.
			if(interaction != null && hoveredInteraction == null && Input.GetMouseButton(0) && showingAllHighlights)
				ShowHoverInteractHighlight(interaction);
			if(interaction == hoveredInteraction)
				hasHitInteraction = true;
		}
		
		// When the hovered interaction is no longer under the mouse, its hover-exit animation
		// plays.
		if(!hasHitInteraction)
			DisableHoverInteractHighlight(hoveredInteraction);
	}
	
	public void ShowInteractHighlight(Interaction interaction) {
		if(!hideTokens.Empty)
			return;
		TouchPromptCircle highlight = DetermineHighlightType(interaction);
		highlight.ShowPrompt(interaction.transform.GetPosition2D(), clickAnimation);
		// A click ends any hover without playing the hover-exit animation.
		hoveredInteraction = null;
		
		PlayTapSound();
	}
	
	public void ShowHoverInteractHighlight(Interaction interaction) {
		if(!hideTokens.Empty)
			return;
		TouchPromptCircle highlight = DetermineHighlightType(interaction);
		hoveredInteraction = interaction;
		if(showingAllHighlights)
			highlight.ShowPrompt(interaction.transform.GetPosition2D(), hideAllHoverAnimation);
		else
			highlight.ShowPrompt(interaction.transform.GetPosition2D(), hoverAnimation);
	}
	
	/// <summary>
	/// Does nothing when nothing is hovered. The shown callers pass hoveredInteraction as the
	/// argument.
	/// </summary>
	public void DisableHoverInteractHighlight(Interaction interaction) {
		if(hoveredInteraction == null)
			return;
		TouchPromptCircle highlight = DetermineHighlightType(interaction);
		hoveredInteraction = null;
		if(showingAllHighlights)
			highlight.ShowPrompt(interaction.transform.GetPosition2D(), hideAllExitHoverAnimation);
		else
			highlight.OnHoverExitPrompt(interaction.transform.GetPosition2D());
	}
	
	/// <summary>
	/// A linear search by reference. The interaction must have been registered in Awake, or reading
	/// highlight fails on a null pair.
	/// </summary>
	private TouchPromptCircle DetermineHighlightType(Interaction interaction) {
		return interactHighlightPairs.Find(h => h.interaction == interaction).highlight;
	}
	
	private void PlayTapSound() {
		AudioPool.PlayAudio(singleTapClip, Vector3.zero, singleTapVolume, 1);
	}

	/// <summary>
	/// Stopping and restarting by name replaces a show-all pass that is still pending. A
	/// string-based StopCoroutine only stops coroutines started by that same name.
	/// </summary>
	public void ShowAllInteractHighlights() {
		if(!hideTokens.Empty)
			return;
		
		hoveredInteraction = null;
		highlighted = true;
		showingAllHighlights = true;
		StopCoroutine("AnimateShowAllHighlights");
		StartCoroutine("AnimateShowAllHighlights");
	}
	
	public void HideAllInteractHighlights() {
		if(!hideTokens.Empty)
			return;
		showingAllHighlights = false;
		StopCoroutine("AnimateShowAllHighlights");
		foreach(HighlightPair pair in interactHighlightPairs)
		pair.highlight.ShowPrompt(pair.interaction.transform.GetPosition2D(), hideAllAnimation);
	}

	/// <summary>
	/// Shows every clickable highlight except the hovered one within a single frame, then raises
	/// onAllHighlightsShown.
	/// </summary>
	private IEnumerator AnimateShowAllHighlights() {
		foreach(HighlightPair pair in interactHighlightPairs) {
			if(pair.interaction.clickable && hoveredInteraction != pair.interaction)
				pair.highlight.ShowPrompt(pair.interaction.transform.GetPosition2D(), showAllAnimation);
		}
		if(onAllHighlightsShown != null)
			onAllHighlightsShown();
		yield return null;
	}

	/// <summary>
	/// Turns off every interaction highlight's renderer and stops all coroutines, including the
	/// H-key loop. The walk highlight is left untouched.
	/// </summary>
	public void DisableAllHighlights() {
		StopAllCoroutines();
		foreach(HighlightPair pair in interactHighlightPairs) {
			pair.highlight.GetSpriteRenderer().enabled = false;
		}
	}
}

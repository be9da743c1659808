/*
 * Drives the sliding inventory bar: it mirrors InventoryManager's add and remove events as child
 * entries of a UIGrid, and eases the bar between a shown and a hidden horizontal offset. Whether
 * the bar is shown depends on a saved visible flag together with a counter of hide tokens, which
 * dialogue, conversations and other panels take and give back. While any token is held, the bar is
 * pushed aside and closed. Opening and closing replay one TweenPosition on the slide with
 * different curves. A first-time item add runs a coroutine that takes over that tween, freezes the
 * offset easing and blocks input until the new entry has been shown and the bar has slid out
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InventoryGUI : SerialisationBehaviour {

	public InventoryGUIItem guiItemPrefab;

	/// <summary>
	/// Items whose localisation key equals this constant get the dead-head prefab instead of a
	/// regular InventoryGUIItem, and they are not tracked in guiItems.
	/// </summary>
	const string deadHeadKey = "AAAADeadHead";
	

	TweenPosition tween;
	public AnimationCurve tweenCurveIn;
	public AnimationCurve tweenCurveOut;
	public AnimationCurve tweenCurveInNewItem;
	public AnimationCurve tweenCurveOutNewItem;
	bool opened;
	public UIAnchor anchor;
	/// <summary>
	/// The tween's target x as set up in the scene, captured in Awake so AnimateItemAdded can
	/// restore it after shifting tween.to.
	/// </summary>
	float tweenOpenEndPosition;
	/// <summary>
	/// Set to 0 while shown and to hideOffset while hidden; CalculatePosition eases
	/// currentXPosition toward it every frame.
	/// </summary>
	float targetXPosition;
	float currentXPosition;
	float hideVelocity;
	public UI2DSprite hoverHighlight;
	public LayerMask guiMask;
	public LayerMask combineMask;
	public UICamera uiCamera;
	public int guiItemDepth = 300;
	float hoverOpacity;
	float hoverOpacityVelocity;
	public float hoverOpacityTime = 1f;
	float hoverOpacityTarget = 1f;

	TokenCounter.Token dialogueHideCounter;
	TokenCounter.Token conversationHideCounter;

	Color fadedOut = Color.clear;
	Color fadedIn = Color.white;

	/// <summary>
	/// Each held token keeps the bar hidden; Empty means no caller is asking for it to be hidden.
	/// </summary>
	TokenCounter hideTokenCounter = new TokenCounter();
	bool visible = true;
	public bool isPhone = true;

	List<InventoryGUIItem> guiItems = new List<InventoryGUIItem>(); 
	/// <summary>
	/// Cleared while AnimateItemAdded runs, so the anchor offset stays where the animation started.
	/// </summary>
	bool calculatePosition = true;
	/// <summary>
	/// While true the bar stays shown and CloseInventory does nothing, so hide requests that arrive
	/// mid-animation only take effect after it ends.
	/// </summary>
	bool animatingAddingItem;

	GameObject slide;
	public AudioClip opencloseClip;

	public Boolean Opened {
		get { return opened; }
	}

	public Boolean AnimatingAddingItem {
		get { return animatingAddingItem; }
	}

	UIGrid grid;

	public InventoryGUIDeadHeadItem deadHeadItem;
	GameObject headObject;

	public float newItemStayDuration = 1f;

	public float hideOffset = 50f;
	public float hideTime = 1f;

	int counter;

	public event Action onInventoryOpen;
	public event Action onInventoryClose;
	public event Action onItemSelected;

	public static InventoryGUI instance {get; private set;}

	void Awake () {
		instance = this;

		// The slide tween's configured end x is treated as the open position.
		tween = transform.Find("InventorySlide").GetComponent<TweenPosition>();
		tweenOpenEndPosition = tween.to.x;
		grid = transform.Find("InventorySlide/ItemGrid").GetComponent<UIGrid>();
		// Runs after grid is found, because it resizes the grid's cells.
		if (isPhone) {
			SetupForMobile();
		}

		// Subscribed here and removed in OnDestroy; InventoryManager.instance must already be set
		// when this Awake runs.
		InventoryManager.instance.OnItemAdded += OnItemAdded;
		InventoryManager.instance.OnItemRemoved += OnItemRemoved;
		InventoryManager.instance.OnWrongItemCombineComplete += OnWrongCombineEnded;

		slide = transform.Find("InventorySlide").gameObject;
	}

	void Start () {
		// Hooked in Start rather than Awake, so these managers only need to exist by the first
		// frame.
		DialogueManager.instance.onRunDialogueStarted += OnRunDialogueStarted;
		DialogueManager.instance.onRunDialogueEnded += OnRunDialogueEnded;
	
		ConversationTimelineManager.instance.onRunConversationStarted += OnRunConversationStarted;
		ConversationTimelineManager.instance.onRunConversationEnded += OnRunConversationEnded;
		
		base.Start ();
	}

	void Update () {
		if (calculatePosition) {
			CalculatePosition();
		}
		CalculateHoverHighlight();

		// Deselect item on right click
		if (Input.GetMouseButtonDown(1)) {
			// if Gavin is selected, don't run the deselect dialogue
			if (InventoryManager.instance.IsItemSelected("Gavin")) {
				SelectGavinInteraction.instance.RunDialogueOnDeselect = false;
			}
			InventoryManager.instance.DeselectItem();
		}
	}

	void CalculatePosition () {
		// Eases over hideTime seconds; e.g. with hideOffset 50, hiding moves the anchor's x offset
		// from 0 toward 50.
		currentXPosition = Mathf.SmoothDamp(currentXPosition, targetXPosition, ref hideVelocity, hideTime);
		anchor.pixelOffset = new Vector2(currentXPosition, 0);
	}
	
	void OnWrongCombineEnded() {
		// After a failed combine, the bar reopens only if the pointer is still over something on
		// combineMask.
		if (!IsOutsideInventory()) {
			OpenInventory();
		}
	}

	bool IsOutsideInventory() {
		// Returns true when the pointer ray hits nothing on combineMask.
		Ray pickRay = uiCamera.cachedCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits3d = Physics.RaycastAll(pickRay, Mathf.Infinity, combineMask);
		if (hits3d.Length == 0) {
			return true;
		}
		return false;
	}

	void CalculateHoverHighlight () {
		Ray pickRay = uiCamera.cachedCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits3d = Physics.RaycastAll(pickRay, Mathf.Infinity, guiMask);
		bool hovering = false;
		// If several entries are hit, the highlight ends up on the last one in the hit array.
		foreach (RaycastHit hit in hits3d) {
			InventoryGUIItem item = hit.collider.GetComponent<InventoryGUIItem>();
			if (item != null) {
				hovering = true;
				hoverHighlight.transform.position = item.transform.position;
				hoverOpacityTarget = 1;
			}
		}
		if (!hovering) {
			hoverOpacityTarget = 0;
		}
		// Opacity eases toward 1 over an entry and toward 0 elsewhere, and the colour lerps from
		// clear to white by that amount.
		hoverOpacity = Mathf.SmoothDamp(hoverOpacity, hoverOpacityTarget, ref hoverOpacityVelocity, hoverOpacityTime);
		hoverHighlight.color = Color.Lerp(fadedOut, fadedIn, hoverOpacity);
	}

	/// <summary>
	/// Callers keep the returned token and must pass it back to RemoveHideCounter; the bar stays
	/// hidden while any token is outstanding.
	/// </summary>
	public TokenCounter.Token AddHideCounter() {
		TokenCounter.Token token = hideTokenCounter.AddToken();
		DetermineVisibility();
		return token;
	}
	
	public void RemoveHideCounter(TokenCounter.Token token) {
		hideTokenCounter.RemoveToken(token);
		DetermineVisibility();
	}

	public void SetVisible(bool visible) {
		this.visible = visible;
		DetermineVisibility();
	}

	void DetermineVisibility () {
		// && binds tighter than ||, so the bar is shown when it is visible with no tokens, or at
		// any time an item-add animation runs. Otherwise it moves to hideOffset and is closed.
		if (visible && hideTokenCounter.Empty || animatingAddingItem) {
			targetXPosition = 0;
		}
		else {
			targetXPosition = hideOffset;
			CloseInventory();
		}
	}
	
	void OnRunDialogueStarted() {
		// Dialogue that does not pause the game leaves the bar alone and takes no token.
		if (DialogueManager.instance.DialogueNotPausingGame) {
			return;
		}
		dialogueHideCounter = AddHideCounter();
		CloseInventory();
	}

	void OnRunDialogueEnded() {
		// The token is null when the start was skipped for non-pausing dialogue, so only a token
		// that was actually taken is returned.
		if (dialogueHideCounter != null) {
			RemoveHideCounter(dialogueHideCounter);
		}
		dialogueHideCounter = null;
			
	}

	void OnRunConversationStarted () {
		// Conversations always take a token, which OnRunConversationEnded hands back.
		conversationHideCounter = AddHideCounter();
		CloseInventory();
	}
	
	void OnRunConversationEnded () {
		RemoveHideCounter(conversationHideCounter);
		DetermineVisibility();
	}

	void OnItemAdded (InventoryItem item, bool firstTime) {
		// Items without a sprite get no entry in the bar, and OnItemRemoved skips them in the same
		// way.
		if (item.sprite == null) {
			return;
		}

		if (item.nameLocalisationKey == deadHeadKey) {
			// The dead-head entry is held only in headObject, so OnItemRemoved destroys it
			// directly.
			headObject = NGUITools.AddChild(grid.gameObject, deadHeadItem.gameObject);
			headObject.name = item.nameLocalisationKey;
			grid.repositionNow = true;
			return;
		}


		// A first-time add plays the slide-in animation; otherwise the entry is placed at once.
		if (firstTime) {
			// Set before the coroutine starts, so DetermineVisibility and CloseInventory see it
			// immediately.
			animatingAddingItem = true;
			StartCoroutine(AnimateItemAdded(item));
		}
		else {
			AddGUIItem(item);
		}

	}

	IEnumerator AnimateItemAdded (InventoryItem item) {
		// Both input tokens are held for the whole animation and returned at its end.
		TokenCounter.Token disableTouchToken = TouchManager.instance.disabledTokenCounter.AddToken();
		TokenCounter.Token disableNguiInputToken = NguiInputDisabler.instance.disableCounter.AddToken();
		calculatePosition = false;
		// The anchor offset is frozen at currentXPosition, so the tween end is reduced by it; e.g.
		// an open end of 200 with an offset of 50 gives 150.
		tween.to = new Vector3(tweenOpenEndPosition - currentXPosition, 0, 0);
		// If the bar is already open, the slide-in is skipped and the entry appears at once.
		if (!opened) {
			tween.animationCurve = tweenCurveInNewItem;
			tween.tweenFactor = 0;
			tween.Play();
			// Waits for the length of the curve, read from its last key time.
			yield return new WaitForSeconds(tweenCurveInNewItem.lastTime());
		}
		if (item.addClip != null) {
			NGUITools.PlaySound(item.addClip, item.addClipVolume);
		}
		InventoryGUIItem guiItem = AddGUIItem(item);
		guiItem.PlayTween(guiItem.addToInventoryScaleCurve);
		yield return new WaitForSeconds(newItemStayDuration);
		// The bar always slides out afterwards, even if it was open before the item arrived, and
		// opened is reset to false below.
		tween.animationCurve = tweenCurveOutNewItem;
		tween.tweenFactor = 0;
		tween.Play();
		yield return new WaitForSeconds(tweenCurveOutNewItem.lastTime());
		// Normal offset easing and the scene's tween end are restored only after the slide-out has
		// finished.
		calculatePosition = true;
		tween.to = new Vector3(tweenOpenEndPosition, 0, 0);
		TouchManager.instance.disabledTokenCounter.RemoveToken(disableTouchToken);
		NguiInputDisabler.instance.disableCounter.RemoveToken(disableNguiInputToken);
		opened = false;
		animatingAddingItem = false;
	}

	/// <summary>
	/// Creates the prefab under the grid, names it by the item's key, and registers it in guiItems
	/// so OnItemRemoved can find it.
	/// </summary>
	InventoryGUIItem AddGUIItem(InventoryItem item) {
		GameObject go = NGUITools.AddChild(grid.gameObject, guiItemPrefab.gameObject);
		go.name = item.nameLocalisationKey;
		InventoryGUIItem guiItem = go.GetComponent<InventoryGUIItem>();
		guiItem.Setup(item, this);
		guiItems.Add(guiItem);
		// Flags the grid to lay out its children again; every add and remove sets this.
		grid.repositionNow = true;
		return guiItem;
	}
	
	void OnItemRemoved (InventoryItem item) {
		if (item.sprite == null) {
			return;
		}

		if (item.nameLocalisationKey == deadHeadKey) {
			if (headObject != null) {
				Destroy(headObject.gameObject);
			}
			grid.repositionNow = true;
			return;
		}

		// Looks up the entry whose item is == the removed item.
		InventoryGUIItem guiItem = guiItems.Find(i => i.item == item);
		guiItems.Remove(guiItem);
		Destroy(guiItem.gameObject);
		grid.repositionNow = true;
	}

	void OnDestroy () {
		InventoryManager.instance.OnItemAdded -= OnItemAdded;
		InventoryManager.instance.OnItemRemoved -= OnItemRemoved;
		InventoryManager.instance.OnWrongItemCombineComplete -= OnWrongCombineEnded;
		DialogueManager.instance.onRunDialogueStarted -= OnRunDialogueStarted;
		DialogueManager.instance.onRunDialogueEnded -= OnRunDialogueEnded;
		ConversationTimelineManager.instance.onRunConversationStarted -= OnRunConversationStarted;
		ConversationTimelineManager.instance.onRunConversationEnded -= OnRunConversationEnded;
	}

	void SetupForMobile () {
		float newSize = grid.cellWidth;
		// Shifts the grid 2.5 cells left and half a cell up, measured in the original cell width,
		// before the cells are doubled.
		grid.transform.Translate(new Vector3(-2.5f * newSize, 0.5f * newSize, 0));
		newSize *= 2;
		grid.cellWidth = newSize;
		grid.cellHeight = newSize;
		// Integer division, so e.g. 5 per line becomes 2.
		grid.maxPerLine = grid.maxPerLine / 2;
	}

	/// <summary>
	/// Blocked, as in DetermineVisibility, when the bar is not visible or holds hide tokens.
	/// </summary>
	public void OpenInventory() {
		if (!visible || !hideTokenCounter.Empty) {
			return;
		}
		if (onInventoryOpen != null) {
			onInventoryOpen();
		}
		opened = true;
		tween.animationCurve = tweenCurveIn;
		tween.tweenFactor = 0; // make sure it starts at the beginning
		tween.Play();
	}
	
	public void CloseInventory() {
		// Does nothing when the bar is already closed or an item-add animation is running.
		if (!opened || animatingAddingItem) {
			return;
		}
		if (onInventoryClose != null) {
			onInventoryClose();
		}
		opened = false;
		tween.animationCurve = tweenCurveOut;		
		tween.tweenFactor = 0; // make sure it starts at the beginning
		tween.Play();
	}

	public void RecalculateGrid() {
		grid.repositionNow = true;
	}

	public void OnButtonPressed () {
		// The sound plays even when OpenInventory then refuses because the bar is hidden.
		if (TouchManager.instance.InputDisabled) {
			return;
		}
		NGUITools.PlaySound(opencloseClip);
		if (opened) {
			CloseInventory();
		}
		else {
			OpenInventory();
		}
	}

	public void GUIItemSelected () {
		if (onItemSelected != null) {
			onItemSelected();
		}
	}

	public GameObject dummyItemPrefab;
	GameObject dummyItemPlaceholder;
	
	/// <summary>
	/// The placeholder sits in the grid, named after the dragged entry, until DestroyDummyAfterDrag
	/// removes it; only the latest one is held.
	/// </summary>
	public void CreateItemDummyOnDrag (Transform draggedItem) {
		dummyItemPlaceholder = NGUITools.AddChild(grid.gameObject, dummyItemPrefab);
		dummyItemPlaceholder.name = draggedItem.name;
		grid.repositionNow = true;
	}

	public void CloseInventoryOnDragOutside() {
		// Started by name, so StopCoroutine with the same string can cancel an earlier watcher
		// before a new one starts.
		StopCoroutine ("DetectDragOutsideInventory");
		StartCoroutine ("DetectDragOutsideInventory");

	}

	/// <summary>
	/// Each frame until the left button is released, checks whether the pointer is still over
	/// anything on guiMask, and closes the bar the first time it is not.
	/// </summary>
	IEnumerator DetectDragOutsideInventory() {
		bool dragging = true;

		while (dragging) {
			// Read before the raycast, so the frame of release is still checked once.
			dragging = Input.GetMouseButton(0); 
			Ray pickRay = uiCamera.cachedCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits3d = Physics.RaycastAll(pickRay, Mathf.Infinity, guiMask);
			
			if (hits3d.Length == 0) {
				dragging = false;
				CloseInventory();
			}
			yield return 0;
		}
	}

	public void CloseInventoryOnOutside () {
		StopCoroutine ("DetectOutsideInventory");
		StartCoroutine ("DetectOutsideInventory");
	}

	/// <summary>
	/// Unlike the drag watcher, this one ignores the mouse button and runs until the pointer leaves
	/// the guiMask area.
	/// </summary>
	IEnumerator DetectOutsideInventory () {
		bool moving = true;
		
		while (moving) {
			Ray pickRay = uiCamera.cachedCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits3d = Physics.RaycastAll(pickRay, Mathf.Infinity, guiMask);
			
			if (hits3d.Length == 0) {
				CloseInventory();
				moving = false;
			}
			yield return 0;
		}
	}

	public void DestroyDummyAfterDrag() {
		Destroy(dummyItemPlaceholder);
		grid.repositionNow = true;	
	}
	
	/// <summary>
	/// Only the visible flag is saved, not held hide tokens; restoring goes through SetVisible so
	/// the position follows.
	/// </summary>
	protected override void DeserialiseTokens (string[] tokens) {
		SetVisible(SerialisationUtility.DeserialiseBool(tokens[0]));
	}

	public override string GetSerialisedString () {
		return SerialisationUtility.Serialise(visible);
	}

	public override bool IsSingleInstance { get { return true; } }
	
}

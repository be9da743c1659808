/*
 * Drives the inventory, dead-head panel, dialogue, highlight and hint code through a level that
 * Build assembles inside EngineHost.BuildScene before stepping once. Each test calls Start to
 * clear the engine, PlayerPrefs and loaded languages, then calls Build, optionally with extra
 * objects. It then sets data on the shared fields Build fills: db, bar, cursor, dialogue,
 * highlights, label, bertram and gavin. World objects sit around the main camera at x 0 on
 * worldLayer, and interface objects sit around the interface camera at x 100. Input is faked with
 * EngineHost taps, mouse state and SendMessage; every sentence from Lines lasts 1 s, which is why
 * tests run 1.1 s to get past a line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Unigayo;
using Xunit;

// Inventory, dead-head puzzle, dialogue, highlights and hints, played through a small level.
public class InventoryDialogueTests {
	/// <summary>
	/// Layer 8 holds the interface and layer 9 the world; the masks below are built as 1 &lt;&lt;
	/// layer.
	/// </summary>
	const int guiLayer = 8, worldLayer = 9;
	InventoryDatabase db;
	Character bertram, gavin;
	InventoryGUI bar;
	GUICursor cursor;
	DialogueManager dialogue;
	HighlightManager highlights;
	UILabel label;
	/// <summary>
	/// A fresh sprite per test instance, handed to the cursor in Build and later compared by
	/// reference.
	/// </summary>
	Sprite gavinCursor = NewSprite();

	static bool Owns(string key) { return InventoryManager.instance.IsItemOwnedByName(key); }
	static Sprite NewSprite() { return Sprite.Create(new Texture2D(), new Rect(0, 0, 1, 1), Vector2.zero); }
	/// <summary>
	/// Makes seconds × 100 samples at 100 Hz, cast to int, so Clip(2f) lasts 2 s.
	/// </summary>
	static AudioClip Clip(float seconds) { return AudioClip.Create("clip", (int)(seconds * 100), 1, 100, false); }
	/// <summary>
	/// A straight line from (0, from) to (length, to); for example, Curve(0.2f, 1, 1) stays at 1
	/// for 0.2 s.
	/// </summary>
	static AnimationCurve Curve(float length, float from = 0, float to = 1) { return AnimationCurve.Linear(0, from, length, to); }

	static Dialogue Lines(params string[] keys) {
		Dialogue d = new Dialogue();
		// Every sentence is Happy and lasts 1 s, and the lip-sync test's mouth set has a mood of
		// that name.
		foreach (string key in keys) d.sentences.Add(new Dialogue.Sentence { localisationKey = key, mood = DialogueMood.Happy, duration = 1f });
		return d;
	}

	/// <summary>
	/// The parent is set before the world position, so a child lands on the given world point
	/// whatever its parent's position.
	/// </summary>
	static GameObject Go(string name, Vector3 position, Transform parent = null, string tag = null) {
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// Interactions go on worldLayer with a unit box collider, which is the layer TouchManager's
	/// mask tests.
	/// </summary>
	static T Interaction<T>(string name, Vector3 position) where T : Interaction {
		GameObject go = Go(name, position);
		go.layer = worldLayer;
		go.AddComponent<BoxCollider2D>().size = Vector2.one;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A speaking character. Its TalkSprite child carries the Animator, SpriteRenderer and
	/// Lipsync2DAnimator that the lip-sync test reads.
	/// </summary>
	static Character MakeCharacter(string name, Vector3 position, Color colour) {
		GameObject go = Go(name, position);
		Character c = go.AddComponent<Character>();
		c.dialogueColor = colour;
		go.AddComponent<CharacterStateMachine>();
		go.AddComponent<CharacterMover>();
		go.AddComponent<CharacterHeading>();
		go.AddComponent<CharacterAnimationController>();
		GameObject sprite = Go("TalkSprite", position, go.transform);
		sprite.AddComponent<Animator>();
		sprite.AddComponent<SpriteRenderer>();
		sprite.AddComponent<Lipsync2DAnimator>();
		go.AddComponent<TalkStateAnimator>();
		return c;
	}

	static HighlightManager.HighlightAnimation Anim(float alphaEnd) {
		// Scale holds at 1 for 0.2 s while alpha runs from 1 to alphaEnd.
		return new HighlightManager.HighlightAnimation { scaleCurve = Curve(0.2f, 1, 1), alphaCurve = Curve(0.2f, 1, alphaEnd) };
	}

	static TouchPromptCircle HighlightPrefab() {
		// One prefab serves the standard category and the walk highlight; its SpriteRenderer is
		// what Light checks.
		GameObject p = EngineHost.CreatePrefab("Highlight");
		p.AddComponent<SpriteRenderer>();
		return p.AddComponent<TouchPromptCircle>();
	}

	// The level: cameras, managers, Bertram and Gavin, the inventory bar (bottom of the interface
	// camera's view) and the item cursor; extra adds the level's own objects.
	void Build(Action extra = null) {
		EngineHost.BuildScene(() => {
			Go("Save", Vector3.zero).AddComponent<SerialisationManager>();
			foreach (string tag in new[] { "MainCamera", "UICamera" }) {
				// MainCamera sits at (0, 0, -10) and UICamera at (100, 0, -10), both orthographic
				// with size 5. Interface objects at x 100 are therefore seen by the second camera
				// at the same scale as the world.
				Camera c = Go(tag, new Vector3(tag == "UICamera" ? 100 : 0, 0, -10), null, tag).AddComponent<Camera>();
				c.orthographic = true;
				c.orthographicSize = 5;
			}
			UICamera uiCamera = GameObject.Find("UICamera").AddComponent<UICamera>();
			// A manualHeight of 768 over the camera's 10 visible world units gives 76.8 interface
			// pixels per world unit, which the hint test's expected position uses.
			Go("UI Root", new Vector3(100, 0, 0), null, "UIRoot").AddComponent<UIRoot>().manualHeight = 768;
			Go("Music", Vector3.zero).AddComponent<MusicController>();
			TouchManager touch = Go("Touch", Vector3.zero).AddComponent<TouchManager>();
			// The touch manager sees world objects only through mask and the interface only
			// through guiMask.
			touch.mask = 1 << worldLayer;
			touch.guiMask = 1 << guiLayer;
			Go("NguiBlock", new Vector3(500, 500, 0)).AddComponent<BoxCollider>().gameObject.AddComponent<NguiInputDisabler>();
			GameObject line = Go("Subtitle", new Vector3(100, 4, 0), null, "Dialogue");
			label = line.AddComponent<UILabel>();
			line.AddComponent<UILocalize>();
			dialogue = Go("Dialogue", Vector3.zero).AddComponent<DialogueManager>();
			// Empty lists so that tests can add voice and lip-sync databases later.
			dialogue.audioContainers = new List<DialogueAudioMappingContainer>();
			dialogue.lipsyncDatabases = new List<LipsyncSequenceDatabase>();
			Go("Conversations", Vector3.zero).AddComponent<ConversationTimelineManager>();
			bertram = MakeCharacter("Bertram", new Vector3(0, -1, 0), Color.red);
			gavin = MakeCharacter("Gavin", new Vector3(1, -1, 0), Color.blue);
			Go("Characters", Vector3.zero).AddComponent<CharacterManager>().StandardInteractiveCharacter = "Bertram";

			db = ScriptableObject.CreateInstance<InventoryDatabase>();
			// Items 0 to 4 are Key, Rope, Hook, Grapple and Stone, each with its own sprite; item
			// 5, Gavin, has none. Tests reach items by these indices.
			foreach (string key in new[] { "Key", "Rope", "Hook", "Grapple", "Stone" }) db.items.Add(new InventoryItem { nameLocalisationKey = key, sprite = NewSprite() });
			db.items.Add(new InventoryItem { nameLocalisationKey = "Gavin" });
			InventoryManager inventory = Go("Inventory", Vector3.zero).AddComponent<InventoryManager>();
			inventory.database = db;
			inventory.GenerateSerialisationGuid();

			GameObject itemPrefab = EngineHost.CreatePrefab("Item");
			itemPrefab.layer = guiLayer;
			itemPrefab.AddComponent<UI2DSprite>();
			itemPrefab.AddComponent<TweenScale>();
			// Bar items sit on the interface layer with a 3D box, so both the bar's masks and the
			// item's own guiMask can hit them.
			itemPrefab.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
			InventoryGUIItem guiItem = itemPrefab.AddComponent<InventoryGUIItem>();
			guiItem.guiMask = 1 << guiLayer;
			// Flat curves keep the item at scale 1 through add, select and deselect.
			guiItem.addToInventoryScaleCurve = guiItem.selectScaleCurve = guiItem.deselectScaleCurve = Curve(0.1f, 1, 1);

			GameObject barGo = Go("Bar", new Vector3(100, -4, 0));
			GameObject slide = Go("InventorySlide", new Vector3(100, -4, 0), barGo.transform);
			slide.AddComponent<TweenPosition>().enabled = false;
			UIGrid grid = Go("ItemGrid", new Vector3(100, -4, 0), slide.transform).AddComponent<UIGrid>();
			grid.cellWidth = 2;
			grid.gameObject.layer = guiLayer;
			bar = barGo.AddComponent<InventoryGUI>();
			bar.anchor = barGo.AddComponent<UIAnchor>();
			bar.hoverHighlight = Go("Hover", new Vector3(100, -4, 0), barGo.transform).AddComponent<UI2DSprite>();
			bar.uiCamera = uiCamera;
			bar.guiMask = bar.combineMask = 1 << guiLayer;
			bar.guiItemPrefab = guiItem;
			bar.dummyItemPrefab = EngineHost.CreatePrefab("Dummy");
			// All four bar tweens run over 0.25 s.
			bar.tweenCurveIn = bar.tweenCurveOut = bar.tweenCurveInNewItem = bar.tweenCurveOutNewItem = Curve(0.25f);
			bar.newItemStayDuration = 0.5f;
			bar.hideTime = 0.05f;
			// Hiding moves the anchor's pixel offset x to 0.3. Tests compare it with a precision
			// of one decimal place, and 0 means the bar is in place.
			bar.hideOffset = 0.3f;

			cursor = Go("Cursor", new Vector3(100, 0, 0)).AddComponent<GUICursor>();
			cursor.standardCursor = Go("Standard", Vector3.zero, cursor.transform).AddComponent<UI2DSprite>();
			cursor.itemCursorPointer = Go("Pointer", Vector3.zero, cursor.transform).AddComponent<UI2DSprite>();
			cursor.itemCursor = Go("ItemCursor", Vector3.zero, cursor.transform).AddComponent<UI2DSprite>();
			cursor.gavinCursor = gavinCursor;

			highlights = Go("Highlights", Vector3.zero).AddComponent<HighlightManager>();
			highlights.standardHighlightCategoryName = "Standard";
			highlights.highlightCategories.Add(new HighlightManager.HighlightCategory { interactionTypeName = "Standard", highlightPrefab = HighlightPrefab() });
			highlights.walkHighlightPrefab = HighlightPrefab();
			highlights.singleTapClip = Clip(0.1f);
			// Show animations end fully opaque and hide animations fade to 0, all over 0.2 s.
			highlights.walkAnimation = highlights.hoverAnimation = highlights.clickAnimation = highlights.showAllAnimation = Anim(1);
			highlights.hideAllAnimation = highlights.hideAllHoverAnimation = highlights.hideAllExitHoverAnimation = Anim(0);
			if (extra != null) extra();
			// Runs after extra, so objects added there are covered too. Any object without a guid
			// gets its name plus its type name, the same on every Build.
			foreach (SerialisationBehaviour b in UnityEngine.Object.FindObjectsOfType<SerialisationBehaviour>())
				if (string.IsNullOrEmpty(b.serialisationGuid)) b.serialisationGuid = b.name + b.GetType().Name;
		});
		EngineHost.Step();
	}

	/// <summary>
	/// Uses the main camera, so it is meant for world objects only.
	/// </summary>
	static Vector2 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	/// <summary>
	/// Finds the bar item named by key, or null when the grid holds no such item.
	/// </summary>
	Transform Slot(string key) { return bar.transform.Find("InventorySlide/ItemGrid/" + key); }

	/// <summary>
	/// Tests that load a language must do it after this call, since it clears the language table.
	/// </summary>
	static void Start() {
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		Localization.instance.languages.Clear();
	}

	// A tapped item is picked up after Bertram's line and revealed in the bar; dragged onto
	// another item in the bar, the two make a new one after the combination's line.
	[Fact]
	public void PickUpAndCombineInTheBar() {
		Start();
		PickUpItemInteraction rope = null;
		Build(() => {
			rope = Interaction<PickUpItemInteraction>("Rope", new Vector3(2, 1, 0));
			rope.itemNameLocalisationKey = "Rope";
			rope.dialogue = Lines("TakeRope");
		});
		// The combination goes straight into the live database after Build.
		db.combinations.Add(new InventoryCombine { itemKeyA = "Rope", itemKeyB = "Hook", createsNewItem = true, createdItemKey = "Grapple", onCombineConversation = Talk("Bertram", "MakeGrapple") });
		InventoryManager.instance.AddItemByName("Hook", false);

		EngineHost.Tap(Screen(rope.transform.position));
		// The line starts on the tap, but the rope is owned only once its 1 s line has ended.
		Assert.Equal("TakeRope", label.text);
		Assert.False(Owns("Rope"));
		EngineHost.Run(1.1f);
		Assert.True(Owns("Rope"));
		Assert.False(rope.collider2D.enabled);
		Assert.True(bar.AnimatingAddingItem);
		EngineHost.Run(1.2f);
		Assert.False(bar.AnimatingAddingItem);
		// The rope sits 4 units right of the hook, which is twice the grid's cellWidth of 2.
		Assert.Equal(4f, Slot("Rope").position.x - Slot("Hook").position.x);

		int wrong = 0;
		InventoryManager.instance.OnWrongItemCombineComplete += () => wrong++;
		// A faked drag: start, move the rope's slot onto the hook's, then end.
		Slot("Rope").gameObject.SendMessage("OnDragStart");
		Slot("Rope").position = Slot("Hook").position;
		Slot("Rope").gameObject.SendMessage("OnDragEnd");
		// A listed pair raises no wrong-combination event.
		Assert.Equal(0, wrong);
		Assert.Equal("MakeGrapple", label.text);
		EngineHost.Run(1.1f);
		Assert.False(Owns("Rope"));
		Assert.False(Owns("Hook"));
		Assert.True(Owns("Grapple"));
		EngineHost.Run(1.2f);
		// After the bar's animation the used items' slots are gone and the new item has one.
		Assert.Null(Slot("Rope"));
		Assert.NotNull(Slot("Grapple"));
		Assert.Empty(EngineHost.errors);
	}

	// A wrong pair plays its own conversation (either order) with the bar hidden, then reopens the
	// bar under the pointer.
	[Fact]
	public void WrongCombinationsPlayTheirResponseThenReopenTheBar() {
		Start();
		Build();
		db.wrongCombinations.Add(new InventoryWrongCombineMapping { itemKeyA = "Stone", itemKeyB = "Rope", conversation = Talk("Bertram", "NoUse", "Gavin", "Indeed") });
		foreach (string key in new[] { "Rope", "Stone" }) InventoryManager.instance.AddItemByName(key, false);
		int wrong = 0;
		InventoryManager.instance.OnWrongItemCombineComplete += () => wrong++;
		EngineHost.Step();
		// The slot sits near x 100 under the interface camera. Taking 100 off gives the same
		// offset from the main camera, which has the same size, so the pointer lands where the
		// Rope slot shows on screen.
		EngineHost.SetMousePosition(Camera.main.WorldToScreenPoint(Slot("Rope").position - new Vector3(100, 0, 0)));

		// The mapping lists Stone then Rope, yet asking for Rope then Stone still finds it.
		InventoryManager.instance.CombineItems("Rope", "Stone");
		EngineHost.Run(0.5f);
		Assert.Equal("NoUse", label.text);
		Assert.Equal(bar.hideOffset, bar.anchor.pixelOffset.x, 1);
		EngineHost.Run(0.6f);
		Assert.Equal("Indeed", label.text);
		// Halfway through the two 1 s lines, the event has not fired yet.
		Assert.Equal(0, wrong);
		EngineHost.Run(1f);
		// At 2.1 s both lines have ended and the event has fired once.
		Assert.Equal(1, wrong);
		Assert.True(bar.Opened);
		Assert.True(Owns("Rope"));
	}

	// The bar's button opens and closes it, as do right and left drags forwarded to the button; not
	// while input is off. A dialogue that pauses the game closes and hides it until it ends.
	[Fact]
	public void BarOpensByButtonAndDragAndHidesDuringDialogue() {
		Start();
		NGUIEventResender handle = null;
		Build(() => {
			InventoryButton button = Go("Button", new Vector3(100, -4, 0)).AddComponent<InventoryButton>();
			button.inventoryGUI = bar;
			handle = Go("Handle", new Vector3(100, -4, 0)).AddComponent<NGUIEventResender>();
			handle.target = button.gameObject;
		});
		bar.OnButtonPressed();
		Assert.True(bar.Opened);
		bar.OnButtonPressed();
		Assert.False(bar.Opened);
		string seen = "";
		// Drags of -5, 5, 5, -5 give closed, open, open, closed: a left drag closes the bar or
		// keeps it closed, and a right drag opens it or keeps it open.
		foreach (float dx in new[] { -5f, 5f, 5f, -5f }) {
			handle.SendMessage("OnDrag", new Vector2(dx, 0));
			seen += bar.Opened ? "O" : "c";
		}
		Assert.Equal("cOOc", seen);
		TouchManager.instance.inputEnabled = false;
		bar.OnButtonPressed();
		Assert.False(bar.Opened);
		TouchManager.instance.inputEnabled = true;

		bar.OnButtonPressed();
		// The bar was opened just before; the pausing dialogue closes it, and the button cannot
		// reopen it while the line runs.
		bertram.RunDialogue(Lines("Wait"));
		EngineHost.Step();
		Assert.False(bar.Opened);
		bar.OnButtonPressed();
		Assert.False(bar.Opened);
		EngineHost.Run(0.5f);
		Assert.Equal(bar.hideOffset, bar.anchor.pixelOffset.x, 1);
		EngineHost.Run(0.6f);
		// Once the 1 s line has ended, the anchor is back at offset 0.
		Assert.Equal(0f, bar.anchor.pixelOffset.x, 1);
		bar.OnButtonPressed();
		DialogueManager.instance.DialogueNotPausingGame = true;
		bertram.RunDialogue(Lines("Aside"));
		EngineHost.Run(0.5f);
		Assert.True(bar.Opened);
		Assert.Equal(0f, bar.anchor.pixelOffset.x, 1);

		// A destroyed bar no longer hears the managers that live on.
		UnityEngine.Object.Destroy(bar.gameObject);
		// One second lets the "Aside" line end before the next dialogue.
		EngineHost.Run(1f);
		bertram.RunDialogue(Lines("Gone"));
		EngineHost.Step();
		Assert.True(bar.Opened);
	}

	// Selecting an item in the bar puts it on the cursor; the right item on a UseItemInteraction
	// is used up when used once, kept when used many times.
	[Fact]
	public void SelectedItemOnCursorIsUsedUpOnlyWhenOnce() {
		Start();
		UseItemInteraction door = null, chest = null;
		Build(() => {
			door = Interaction<UseItemInteraction>("Door", new Vector3(-2, 1, 0));
			chest = Interaction<UseItemInteraction>("Chest", new Vector3(2, 1, 0));
			// Set in extra; the check after selection shows that selecting leaves this offset
			// alone.
			cursor.itemCursor.transform.localPosition = new Vector3(0, 5, 0);
		});
		Assert.True(cursor.standardCursor.enabled);
		door.correctItemKey = "Key";
		chest.correctItemKey = "Rope";
		door.correctItemDialogue = chest.correctItemDialogue = Lines("Opened");
		// Rope (item 1) is multiple-use, while Key (item 0) keeps its default type of use.
		db.items[1].typeOfUse = InventoryItem.TypeOfUse.Multiple;
		InventoryManager.instance.AddItemByName("Key", false);
		InventoryManager.instance.AddItemByName("Rope", false);
		EngineHost.Step();

		Slot("Key").gameObject.SendMessage("OnClick");
		Assert.True(InventoryManager.instance.IsItemSelected("Key"));
		Assert.Same(db.items[0].sprite, cursor.itemCursor.sprite2D);
		Assert.Equal(5f, cursor.itemCursor.transform.localPosition.y);
		int done = 0;
		door.onDoneEvent += () => done++;
		// The tap clears the selection and restores the standard cursor at once, but the door is
		// done only after its 1 s line.
		EngineHost.Tap(Screen(door.transform.position));
		Assert.Equal(0, done);
		Assert.Null(InventoryManager.instance.selectedItem);
		Assert.True(cursor.standardCursor.enabled && !cursor.itemCursor.enabled);

		EngineHost.Run(1.1f);
		Assert.Equal(1, done);
		Assert.True(door.hasActivated);
		Assert.False(Owns("Key"));
		Assert.Null(Slot("Key"));
		// Selected by a direct call rather than through the bar; the multiple-use rope stays owned
		// after use.
		InventoryManager.instance.SelectItem("Rope");
		EngineHost.Tap(Screen(chest.transform.position));
		EngineHost.Run(1.1f);
		Assert.True(chest.hasActivated);
		Assert.True(Owns("Rope"));
	}

	// Owned items are saved and come back in the bar at once, without the reveal.
	[Fact]
	public void OwnedItemsComeBackSilentlyFromTheSave() {
		Start();
		Build();
		InventoryManager.instance.AddItemByName("Key", true);
		InventoryManager.instance.AddItemByName("Stone", true);
		// Three seconds let both arrivals finish in the bar.
		EngineHost.Run(3f);
		InventoryManager.instance.RemoveItemByName("Stone");
		SerialisationManager.instance.Save();

		// Start is not called here, so PlayerPrefs are not deleted before the rebuild.
		EngineHost.Reset();
		Build();
		Assert.True(Owns("Key"));
		Assert.False(Owns("Stone"));
		Assert.False(bar.AnimatingAddingItem);
		// The restored item's slot appears after one more step.
		EngineHost.Step();
		Assert.NotNull(Slot("Key"));
	}

	// Gavin is an item: tapping him selects him (his cursor) and he says a random select line;
	// a right click drops him without his deny line.
	[Fact]
	public void GavinSelectionUsesHisLines() {
		Start();
		SelectGavinInteraction select = null;
		CharacterDialogueContainer lines = null;
		Build(() => {
			select = Interaction<SelectGavinInteraction>("GavinClick", new Vector3(1, 1, 0));
			lines = GameObject.Find("Gavin").AddComponent<CharacterDialogueContainer>();
			select.dialogueContainer = lines;
		});
		// Both categories are added after Build and before the first tap.
		lines.categories.Add(new CharacterDialogueContainer.Category { name = "SelectResponses", dialogues = { Lines("Yes?"), Lines("What?") } });
		lines.categories.Add(new CharacterDialogueContainer.Category { name = "DenyResponses", dialogues = { Lines("Fine.") } });

		EngineHost.Tap(Screen(select.transform.position));
		Assert.True(InventoryManager.instance.IsItemSelected("Gavin"));
		Assert.Same(gavinCursor, cursor.itemCursor.sprite2D);
		Assert.Contains(label.text, new[] { "Yes?", "What?" });
		EngineHost.Run(1.1f);
		// Holding the right button (index 1) for one step drops the selection.
		EngineHost.SetMouseButton(1, true);
		EngineHost.Step();
		Assert.Null(InventoryManager.instance.selectedItem);
		Assert.Equal("", label.text);
	}

	// Both parts given by the story, dragged onto their mount points (each placement has a
	// line); closing the assembled head completes the DeadHeadInteraction.
	[Fact]
	public void AssembledDeadHeadCompletesItsInteraction() {
		Start();
		InventoryGUIDeadHeadPanel panel = null;
		DeadHeadInteraction headUse = null;
		Build(() => {
			headUse = Interaction<DeadHeadInteraction>("Corpse", new Vector3(-2, 1, 0));
			headUse.wrongAssembledHeadDialogue = Lines("NotRight");
			// The panel lives under the interface camera at x 110; the mounts go at x 108 and 112,
			// and both parts start at (110, 3).
			panel = Go("HeadPanel", new Vector3(110, 0, 0)).AddComponent<InventoryGUIDeadHeadPanel>();
			panel.panel = panel.gameObject.AddComponent<UIPanel>();
			panel.head = Go("Head", new Vector3(110, 0, 0), panel.transform);
			panel.head.SetActive(false);
			panel.takeSound = panel.putSound = panel.gameObject.AddComponent<SoundSource>();
			panel.putSound.clipsToPlay = new[] { Clip(0.1f) };
			panel.mountPoints = new List<Transform>();
			panel.headParts = new DeadHeadPart[2];
			for (int i = 0; i < 2; i++) {
				GameObject mount = Go("Mount" + i, new Vector3(108 + 4 * i, 0, 0), panel.transform, "DeadHeadMountPoint");
				mount.AddComponent<BoxCollider>().isTrigger = true;
				panel.mountPoints.Add(mount.transform);
				GameObject part = Go("Part" + i, new Vector3(110, 3, 0), panel.transform);
				part.AddComponent<BoxCollider>().size = Vector3.one;
				DeadHeadPart p = part.AddComponent<DeadHeadPart>();
				p.correctMappings = new[] { "Mount" + i };
				// Each part shows one sprite while dragged and another on its own mount, and that
				// placement also says Fits0 or Fits1.
				p.mappings = new[] {
					new DeadHeadPart.MountSpriteMapping { sprite = part.AddComponent<UI2DSprite>(), mountName = DeadHeadPart.draggedName },
					new DeadHeadPart.MountSpriteMapping { sprite = part.AddComponent<UI2DSprite>(), mountName = "Mount" + i, dialogueOnPlacement = new[] { Lines("Fits" + i) } } };
				part.SetActive(false);
				panel.headParts[i] = p;
			}
			GiveHeadPartStoryEvent[] give = { ScriptableObject.CreateInstance<GiveHeadPartStoryEvent>(), ScriptableObject.CreateInstance<GiveHeadPartStoryEvent>() };
			// The second event gives part 1, while the first keeps its default index.
			give[1].bodyPartIndex = 1;
			Story(give);
		});
		// Both story events have already run during Build, so the panel holds both parts and shows
		// the head.
		Assert.True(panel.HasAllParts && panel.head.activeSelf);
		EngineHost.Tap(Screen(headUse.transform.position));
		Assert.Equal("NotRight", label.text);
		EngineHost.Run(1.1f);

		for (int i = 0; i < 2; i++) {
			Transform part = panel.headParts[i].transform;
			part.gameObject.SendMessage("OnDragStart");
			part.position = panel.mountPoints[i].position;
			// A 0.05 s run with the part resting on its mount point before the drop.
			EngineHost.Run(0.05f);
			part.gameObject.SendMessage("OnDragEnd");
			Assert.Equal("Mount" + i, panel.headParts[i].MountedTo);
			Assert.Equal("Fits" + i, label.text);
			// A mount point that holds a part can no longer be claimed.
			Assert.False(panel.CanClaimMountPoint("Mount" + i));
			EngineHost.Run(1.1f);
		}
		int done = 0;
		headUse.onDoneEvent += () => done++;
		// Close, Open, Close in a row still complete the interaction only once.
		panel.Close();
		panel.Open();
		panel.Close();
		Assert.True(done == 1 && headUse.hasActivated);
	}

	static bool Voiced(AudioClip clip) {
		return Array.Exists(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip == clip && a.isPlaying);
	}

	// Two sentences in the current language and the speaker's colour, with voice clip and
	// lip-sync; a tap skips the first.
	[Fact]
	public void DialogueShowsSentencesOneByOneAndATapSkipsOne() {
		Start();
		// Loaded after Start, which clears the languages, and before Build.
		Localization.instance.languages["English"] = new Dictionary<string, string> { { "Hello", "Good day" }, { "Bye", "Farewell" } };
		Build();
		AudioClip hello = Clip(2f);
		DialogueAudioMappingContainer voices = ScriptableObject.CreateInstance<DialogueAudioMappingContainer>();
		voices.mappings.Add(new DialogueAudioMappingContainer.Mapping { localisationKey = "Hello", clip = hello });
		dialogue.audioContainers.Add(voices);
		LipsyncSequenceDatabase mouths = ScriptableObject.CreateInstance<LipsyncSequenceDatabase>();
		// The single key for "Hello" uses mouth shape 1, which in the Happy mood below is the open
		// sprite.
		mouths.sequences.Add(new LipsyncSequence { key = "Hello", keys = { new LipsyncSequence.Key { shape = 1 } } });
		dialogue.lipsyncDatabases.Add(mouths);
		Lipsync2DAnimator lips = bertram.transform.Find("TalkSprite").GetComponent<Lipsync2DAnimator>();
		Sprite open = NewSprite();
		lips.mouthSet = new MouthSet { moods = { new MouthSet.Mood { name = "Happy", shapes = new[] { NewSprite(), open } } } };

		bertram.RunDialogue(Lines("Hello", "Bye"));
		EngineHost.Step();
		Assert.Equal("Good day", label.text);
		Assert.Equal(Color.red, label.color);
		Assert.True(Voiced(hello));
		Assert.Same(open, lips.GetComponent<SpriteRenderer>().sprite);
		// A tap anywhere skips the first sentence and stops its 2 s voice clip early.
		EngineHost.Tap(new Vector2(100, 100));
		Assert.Equal("Farewell", label.text);
		Assert.False(Voiced(hello));
		EngineHost.Run(1.1f);
		// The second 1 s sentence has ended within the 1.1 s after the skip.
		Assert.Equal("", label.text);
		Assert.False(dialogue.IsRunningDialouge);
	}

	// Sequential lines go round the category in order.
	[Fact]
	public void SequentialLinesGoRound() {
		Start();
		CharacterDialogueContainer lines = null;
		Build(() => lines = GameObject.Find("Gavin").AddComponent<CharacterDialogueContainer>());
		lines.categories.Add(new CharacterDialogueContainer.Category { name = "Hit", dialogues = { Lines("Ow"), Lines("Ouch") } });
		string said = "";
		// Three runs over two lines wrap back to the first; each 1.1 s run lets the line end
		// before the next run.
		for (int i = 0; i < 3; i++) {
			lines.RunSequentialDialogue("Hit");
			said += label.text + " ";
			EngineHost.Run(1.1f);
		}
		Assert.Equal("Ow Ouch Ow ", said);
	}

	/// <summary>
	/// Finds the highlight object named after the interaction with "Highlight" appended.
	/// </summary>
	static SpriteRenderer Light(Interaction i) { return GameObject.Find(i.name + "Highlight").GetComponent<SpriteRenderer>(); }

	/// <summary>
	/// Placed after another story event, so owning Key shows that the earlier event has finished.
	/// </summary>
	static GiveItemStoryEvent GiveKey() {
		GiveItemStoryEvent give = ScriptableObject.CreateInstance<GiveItemStoryEvent>();
		give.itemKey = "Key";
		return give;
	}

	StoryEventManager Story(params StoryEvent[] events) {
		StoryEventManager story = Go("Story", Vector3.zero).AddComponent<StoryEventManager>();
		story.events.AddRange(events);
		return story;
	}

	// A long press shows every clickable interaction's highlight, which ends
	// AllInteractionsHighlightedStoryEvent; releasing hides them again.
	[Fact]
	public void LongPressShowsAllHighlightsAndEndsItsStoryEvent() {
		Start();
		UseItemInteraction door = null, shut = null;
		Build(() => {
			door = Interaction<UseItemInteraction>("Door", new Vector3(-2, 1, 0));
			shut = Interaction<UseItemInteraction>("Shut", new Vector3(2, 1, 0));
			// Shut is not clickable, so show-all leaves it unlit.
			shut.clickable = false;
			Story(ScriptableObject.CreateInstance<AllInteractionsHighlightedStoryEvent>(), GiveKey());
		});
		// The left button is held at one screen point; between 0.9 and 1.1 s of holding, the story
		// event ends and Key is given.
		EngineHost.SetMousePosition(new Vector2(512, 100));
		EngineHost.SetMouseButton(0, true);
		EngineHost.Run(0.9f);
		Assert.False(Owns("Key"));
		EngineHost.Run(0.2f);
		Assert.True(Owns("Key"));
		Assert.True(Light(door).enabled);
		Assert.Equal(door.transform.GetPosition2D(), Light(door).transform.GetPosition2D());
		Assert.False(Light(shut).enabled);
		EngineHost.SetMouseButton(0, false);
		// 0.3 s covers the 0.2 s hide animations.
		EngineHost.Run(0.3f);
		Assert.False(Light(door).enabled);
	}

	// Every disable token (a running dialogue holds one) keeps tap and show-all highlights back.
	[Fact]
	public void DisableTokensHoldBackHighlightsUntilAllAreGiven() {
		Start();
		UseItemInteraction door = null;
		StoryEventManager story = null;
		Build(() => {
			door = Interaction<UseItemInteraction>("Door", new Vector3(-2, 1, 0));
			story = Story(ScriptableObject.CreateInstance<AllInteractionsHighlightedStoryEvent>());
		});
		door.interactDialogue = Lines("Locked");
		// Two tokens are taken; removing one still leaves the other holding highlights back.
		TokenCounter.Token a = highlights.AddDisableToken(), b = highlights.AddDisableToken();
		highlights.RemoveDisableToken(a);
		highlights.ShowAllInteractHighlights();
		highlights.ShowInteractHighlight(door);
		Assert.False(story.finished);
		Assert.False(Light(door).enabled);

		highlights.RemoveDisableToken(b);
		// With no tokens left, a tap lights the door and starts its line.
		EngineHost.Tap(Screen(door.transform.position));
		Assert.True(Light(door).enabled);
		Assert.Equal("Locked", label.text);
		// While the line runs, show-all does not end the story event; after the line, it does.
		highlights.ShowAllInteractHighlights();
		Assert.False(story.finished);
		EngineHost.Run(1.1f);
		highlights.ShowAllInteractHighlights();
		Assert.True(story.finished);
	}

	// A hint appears at its object's place in the interface, hides the bar, and fades out again.
	[Fact]
	public void HintShowsAtItsObjectAndHidesAgain() {
		Start();
		Hint hint = null;
		Build(() => {
			hint = Go("Hint", new Vector3(2.5f, 1.25f, 0)).AddComponent<Hint>();
			hint.hintPrefabTouch = EngineHost.CreatePrefab("HintWidget").AddComponent<UIWidget>();
			hint.fadeCurveIn = Curve(0.2f);
			hint.fadeCurveOut = Curve(0.2f, 1, 0);
			hint.hideInventory = true;
		});
		hint.Activate();
		EngineHost.Run(0.3f);
		// The widget appears under the UIRoot with the prefab's name.
		UIWidget widget = GameObject.FindGameObjectWithTag("UIRoot").transform.Find("HintWidget").GetComponent<UIWidget>();
		Assert.Equal(1f, widget.alpha);
		// (2.5, 1.25) times 76.8 interface pixels per world unit gives (192, 96).
		Assert.Equal(new Vector3(192, 96, 0), widget.transform.localPosition);
		Assert.Equal(bar.hideOffset, bar.anchor.pixelOffset.x, 1);
		hint.Deactivate();
		EngineHost.Run(0.3f);
		Assert.Equal(0f, widget.alpha);
		Assert.Equal(0f, bar.anchor.pixelOffset.x, 1);
	}

	/// <summary>
	/// Arguments alternate speaker and key; an odd count makes the last key lookup run past the
	/// array's end.
	/// </summary>
	static Conversation Talk(params string[] speakerThenKey) {
		Conversation c = ScriptableObject.CreateInstance<Conversation>();
		for (int i = 0; i < speakerThenKey.Length; i += 2)
			c.lines.Add(new Conversation.Line { characterName = speakerThenKey[i], dialogue = Lines(speakerThenKey[i + 1]) });
		return c;
	}
}

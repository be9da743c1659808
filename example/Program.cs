// The example: plays the engine's part through EngineHost. It builds one small room out of the
// game's own classes, taps the floor and an item, and prints what the game did.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

static class Program {
	/// <summary>
	/// A guid may only be passed for component types deriving from SerialisationBehaviour, since
	/// the as-cast yields null for any other type.
	/// </summary>
	static T Add<T>(GameObject go, string guid = null) where T : Component {
		T c = go.AddComponent<T>();
		if (guid != null) (c as SerialisationBehaviour).serialisationGuid = guid;
		return c;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Wraps one localisation key in a Dialogue of a single sentence with a duration of 1.
	/// </summary>
	static Dialogue Say(string key) {
		return new Dialogue { sentences = { new Dialogue.Sentence { localisationKey = key, duration = 1f } } };
	}

	static int Main() {
		// Each run gets its own prefs file, named with a new Guid, so runs never read each other's
		// saves; the file is deleted before Main returns.
		EngineHost.playerPrefsPath = Path.Combine(Path.GetTempPath(), "example-prefs-" + Guid.NewGuid() + ".txt");
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
		// fade falls from 1 to 0 and slide rises from 0 to 1, both over 0.3 of curve time.
		AnimationCurve fade = AnimationCurve.Linear(0, 1, 0.3f, 0), slide = AnimationCurve.Linear(0, 0, 0.3f, 1);
		EngineHost.BuildScene(() => {
			// Camera.main finds this camera by its MainCamera tag; at z -10 with orthographic size
			// 5 it sees y from -5 to 5, and the taps below are projected through it.
			GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
			cam.transform.position = new Vector3(0, 0, -10);
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 5;
			GameObject ui = new GameObject("UI Camera") { tag = "UICamera" };
			ui.AddComponent<Camera>();
			UICamera uiCamera = ui.AddComponent<UICamera>();
			// The main loop finds this label by its Dialogue tag to catch the line Bertram speaks.
			GameObject label = new GameObject("Dialogue") { tag = "Dialogue" };
			label.AddComponent<UILabel>();
			label.AddComponent<UILocalize>();

			// The managers
			GameObject managers = new GameObject("Managers");
			new GameObject("Serialisation").AddComponent<SerialisationManager>();
			Add<TokenManager>(managers, "TokenManager");
			Add<TouchManager>(managers, "TouchManager").mask = 1;
			// The name matches the Character added below with the guid Bertram, which the main
			// loop reads back as the interactive character.
			Add<CharacterManager>(managers, "CharacterManager").StandardInteractiveCharacter = "Bertram";
			InventoryDatabase database = ScriptableObject.CreateInstance<InventoryDatabase>();
			// InventoryManager looks items up by nameLocalisationKey, so "Key" is the name the
			// pick-up and the ownership checks must use.
			database.items.Add(new InventoryItem { nameLocalisationKey = "Key", sprite = Resources.Load<Sprite>("Key") });
			Add<InventoryManager>(managers, "InventoryManager").database = database;
			DialogueManager dialogue = managers.AddComponent<DialogueManager>();
			dialogue.audioContainers = new List<DialogueAudioMappingContainer>();
			dialogue.lipsyncDatabases = new List<Unigayo.LipsyncSequenceDatabase>();
			managers.AddComponent<ConversationTimelineManager>();
			new GameObject("Music").AddComponent<MusicController>();
			GameObject highlight = EngineHost.CreatePrefab("Highlight");
			highlight.AddComponent<SpriteRenderer>();
			HighlightManager highlights = managers.AddComponent<HighlightManager>();
			highlights.walkHighlightPrefab = highlight.AddComponent<TouchPromptCircle>();
			highlights.singleTapClip = AudioClip.Create("Tap", 4410, 1, 44100, false);
			highlights.standardHighlightCategoryName = "Default";
			// The category's name matches standardHighlightCategoryName, giving the default
			// category a prefab.
			highlights.highlightCategories.Add(new HighlightManager.HighlightCategory { interactionTypeName = "Default", highlightPrefab = highlights.walkHighlightPrefab });
			highlights.walkAnimation = highlights.clickAnimation = new HighlightManager.HighlightAnimation { scaleCurve = fade, alphaCurve = fade };
			GameObject blocker = Child(managers, "NguiInputDisabler");
			blocker.layer = 5;
			blocker.AddComponent<BoxCollider>();
			blocker.AddComponent<NguiInputDisabler>();

			// The inventory bar
			GameObject bar = new GameObject("Inventory");
			InventoryGUI gui = Add<InventoryGUI>(bar, "InventoryGUI");
			gui.anchor = bar.AddComponent<UIAnchor>();
			gui.uiCamera = uiCamera;
			gui.hoverHighlight = Child(bar, "Hover").AddComponent<UI2DSprite>();
			gui.tweenCurveIn = gui.tweenCurveOut = gui.tweenCurveInNewItem = gui.tweenCurveOutNewItem = slide;
			GameObject slideObject = Child(bar, "InventorySlide");
			slideObject.AddComponent<TweenPosition>().to = new Vector3(-200, 0, 0);
			Child(slideObject, "ItemGrid").AddComponent<UIGrid>();
			GameObject itemPrefab = EngineHost.CreatePrefab("InventoryItem");
			itemPrefab.AddComponent<UI2DSprite>();
			itemPrefab.AddComponent<TweenScale>();
			gui.guiItemPrefab = itemPrefab.AddComponent<InventoryGUIItem>();
			gui.guiItemPrefab.addToInventoryScaleCurve = slide;

			// The floor: the nav polygon the character walks on, and what a tap on it reaches
			GameObject floor = new GameObject("Floor");
			// The walkable polygon spans x from -8 to 8 and y from -4 to 1, so Bertram's start at
			// (-4, -2) and the floor tap at (0, -3) both lie inside it.
			floor.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-8, -4), new Vector2(8, -4), new Vector2(8, 1), new Vector2(-8, 1) };
			PolygonGraphContainer nav = floor.AddComponent<PolygonGraphContainer>();
			floor.AddComponent<TouchWall>();

			// The interactive character
			GameObject bertram = new GameObject("Bertram");
			bertram.transform.position = new Vector3(-4, -2, 0);
			foreach (string part in new[] { "WalkSprite", "TalkSprite" }) {
				GameObject sprite = Child(bertram, part);
				sprite.AddComponent<SpriteRenderer>();
				sprite.AddComponent<Animator>();
			}
			// Find relies on the loop above having named this child TalkSprite.
			bertram.transform.Find("TalkSprite").gameObject.AddComponent<Unigayo.Lipsync2DAnimator>();
			bertram.AddComponent<CharacterHeading>();
			bertram.AddComponent<CharacterAnimationController>();
			bertram.AddComponent<WalkStateAnimator>();
			bertram.AddComponent<TalkStateAnimator>();
			bertram.AddComponent<CharacterStateMachine>();
			// navGraph is a GraphProvider field, so PolygonGraphContainer must derive from
			// GraphProvider for this assignment.
			bertram.AddComponent<CharacterMover>().navGraph = nav;
			Add<Character>(bertram, "Bertram");

			// The item to pick up, in front of the floor
			GameObject key = new GameObject("KeyOnTable");
			// The item sits at z -1; the orthographic camera projects (4, -1, 0) and (4, -1, -1)
			// to the same screen point, so the tap below still reaches it.
			key.transform.position = new Vector3(4, -1, -1);
			key.AddComponent<SpriteRenderer>();
			key.AddComponent<BoxCollider2D>();
			Add<SpriteStateHandler>(key, "KeySprite");
			PickUpItemInteraction pickUp = Add<PickUpItemInteraction>(key, "KeyPickUp");
			pickUp.itemNameLocalisationKey = "Key";
			pickUp.dialogue = Say("A rusty key. Mine now.");
			pickUp.walkToBeforeInteracting = true;
			pickUp.pointToWalkToOffset = new Vector2(-1, -1);
		});
		EngineHost.Step();

		Transform bertramAt = CharacterManager.instance.interactiveCharacter.transform;
		Console.WriteLine("Bertram starts at " + bertramAt.position);
		// From (-4, -2) to (0, -3) is about 4.12 units; at the mover's speed of 3 per second, with
		// no perspective handler, the walk takes about 1.4 seconds of game time.
		EngineHost.Tap(Camera.main.WorldToScreenPoint(new Vector3(0, -3, 0)));
		EngineHost.Run(3);
		Console.WriteLine("Tapped the floor at (0, -3): Bertram walked to " + bertramAt.position);

		EngineHost.Tap(Camera.main.WorldToScreenPoint(new Vector3(4, -1, 0)));
		string said = "";
		// Stops as soon as the key is owned, or after 600 steps so a pick-up that never completes
		// cannot hang the run.
		for (int frame = 0; frame < 600 && !InventoryManager.instance.IsItemOwnedByName("Key"); frame++) {
			EngineHost.Step();
			UILabel line = GameObject.FindGameObjectWithTag("Dialogue").GetComponent<UILabel>();
			// Only the first non-empty text is recorded and printed, so later lines or the cleared
			// label do not overwrite it.
			if (line.text != "" && said == "") {
				said = line.text;
				Console.WriteLine("Tapped the key: Bertram walked to " + bertramAt.position + " and said \"" + said + "\"");
			}
		}
		EngineHost.Run(3);
		// Each child of ItemGrid is one item shown in the inventory bar.
		Transform grid = GameObject.Find("ItemGrid").transform;
		Console.WriteLine("Inventory owns the key: " + InventoryManager.instance.IsItemOwnedByName("Key")
			+ "; items in the bar: " + grid.childCount + (grid.childCount > 0 ? " (" + grid.GetChild(0).name + ")" : "")
			+ "; key still on the table: " + GameObject.Find("KeyOnTable").GetComponent<SpriteRenderer>().enabled);

		EngineHost.Quit();
		Console.WriteLine("Saved in PlayerPrefs under \"" + SerialisationManager.instance.currentSaveGameKey + "\":");
		// The save is read back as one string split on '|' into alternating key and value tokens.
		string[] saved = PlayerPrefs.GetString(SerialisationManager.instance.currentSaveGameKey).Split('|');
		// The bound i + 1 < Length skips a trailing token that has no partner.
		for (int i = 0; i + 1 < saved.Length; i += 2) Console.WriteLine("  " + saved[i] + " = " + saved[i + 1]);
		foreach (string error in EngineHost.errors) Console.WriteLine("error: " + error);
		File.Delete(EngineHost.playerPrefsPath);
		// The exit code is 0 only when EngineHost recorded no errors.
		return EngineHost.errors.Count == 0 ? 0 : 1;
	}
}

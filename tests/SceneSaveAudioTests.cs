/*
 * Tests build rooms and menus entirely in code. Room makes the camera, dialogue label, managers,
 * music, Bertram, Gavin and one door per named exit. Levels registers these builders for two rooms
 * and two menus, so Application.LoadLevel and LevelLoadManager can rebuild them. Saved components
 * get keys through Add, mostly prefixed with the room name, and a rebuilt level matches restored
 * state to objects by those keys. A restart is EngineHost.Quit and then Reset, which keeps
 * PlayerPrefs, so saves must come back through SerialisationManager and SaveGameInfoHandler. The
 * constructor clears the host and prefs before each test, and Dispose strips the iris component
 * that IrisAsset adds to the shared resource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Scene exits, save games, audio and the level-load iris,
// played through the game's own classes in small levels built in code.
public class SceneSaveAudioTests : IDisposable {

	/// <summary>
	/// The key is set right after AddComponent. Building the same level again with the same key,
	/// such as "RoomA/Chain", is what lets saved state find its object after a reload.
	/// </summary>
	static T Add<T>(GameObject go, string guid) where T : SerialisationBehaviour {
		T c = go.AddComponent<T>();
		c.serialisationGuid = guid;
		return c;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static AudioClip Clip(string name, float seconds) {
		// Mono at 44100 Hz, so the sample count is seconds × 44100: 0.1 s gives 4410 samples.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	/// <summary>
	/// Clip names become mood names, so "calm" below names this track's mood.
	/// </summary>
	static readonly AudioClip[] tracks = { Clip("calm", 30) };

	/// <summary>
	/// Each character gets the key "room/name", for example "RoomA/Bertram", and is fetched by name
	/// through CharacterManager. Every part has a SpriteRenderer and an Animator; the footstep test
	/// moves FootCollider and expects the step sound there.
	/// </summary>
	static Character MakeCharacter(string room, string name, Vector2 at) {
		GameObject go = new GameObject(name);
		go.transform.position = at;
		foreach (string part in new[] { "WalkSprite", "TalkSprite", "FootCollider" }) {
			GameObject sprite = Child(go, part);
			sprite.AddComponent<SpriteRenderer>();
			sprite.AddComponent<Animator>();
		}
		go.transform.Find("TalkSprite").gameObject.AddComponent<Unigayo.Lipsync2DAnimator>();
		go.AddComponent<CharacterHeading>();
		go.AddComponent<CharacterAnimationController>();
		go.AddComponent<WalkStateAnimator>();
		go.AddComponent<TalkStateAnimator>();
		go.AddComponent<CharacterStateMachine>();
		go.AddComponent<CharacterMover>();
		return Add<Character>(go, room + "/" + name);
	}

	static EnterOtherSceneInteraction Door(string room, string to, float x) {
		GameObject go = new GameObject("DoorTo" + to);
		go.transform.position = new Vector3(x, -2, -1);
		go.AddComponent<BoxCollider2D>();
		EnterOtherSceneInteraction door = Add<EnterOtherSceneInteraction>(go, room + "/Door");
		// Offsets point into the room: for the door at x 6, inward is -1. With the door at (6,
		// -2), Bertram walks to (5, -2) before leaving and arrives walking to (3, -2); Gavin
		// starts at (5, -1) and walks to (4, -1). A door at -6 mirrors these.
		float inward = -Mathf.Sign(x);
		door.otherSceneName = to;
		door.walkToBeforeInteracting = true;
		door.pointToWalkToOffset = new Vector2(inward, 0);
		door.OnEnterSceneWalkToOffset = new Vector2(3 * inward, 0);
		door.OnEnterSceneGavinStartPoint = new Vector2(inward, 1);
		door.OnEnterSceneGavinWalkToOffset = new Vector2(2 * inward, 1);
		return door;
	}

	// A room: camera, dialogue label, managers, music, Bertram, Gavin and a door to each other room.
	static void Room(string name, Action extra, params string[] doorsTo) {
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 5;
		new GameObject("UI Camera") { tag = "UICamera" }.AddComponent<Camera>();
		GameObject label = new GameObject("Dialogue") { tag = "Dialogue" };
		label.AddComponent<UILabel>();
		label.AddComponent<UILocalize>();
		new GameObject("Saves").AddComponent<SerialisationManager>();
		GameObject m = new GameObject("Managers");
		Add<TokenManager>(m, "TokenManager");
		Add<TouchManager>(m, name + "/TouchManager").mask = 1;
		InventoryDatabase db = ScriptableObject.CreateInstance<InventoryDatabase>();
		foreach (string key in new[] { "Key", "Gavin" })
			db.items.Add(new InventoryItem { nameLocalisationKey = key });
		Add<InventoryManager>(m, "InventoryManager").database = db;
		// Bertram is the character who carries out interactions.
		Add<CharacterManager>(m, name + "/CharacterManager").StandardInteractiveCharacter = "Bertram";
		m.AddComponent<DialogueManager>().audioContainers = new List<DialogueAudioMappingContainer>();
		MusicController music = new GameObject("Music").AddComponent<MusicController>();
		foreach (AudioClip track in tracks)
			music.moods.Add(new MusicController.Mood { name = track.name, clip = track });
		music.startMood = "calm";
		GameObject prefab = EngineHost.CreatePrefab("Highlight");
		prefab.AddComponent<SpriteRenderer>();
		HighlightManager highlights = m.AddComponent<HighlightManager>();
		highlights.walkHighlightPrefab = prefab.AddComponent<TouchPromptCircle>();
		highlights.singleTapClip = Clip("Tap", 0.1f);
		highlights.standardHighlightCategoryName = "";
		highlights.highlightCategories.Add(new HighlightManager.HighlightCategory { interactionTypeName = "", highlightPrefab = highlights.walkHighlightPrefab });
		// One curve from 1 to 0 over 0.2 s drives both scale and alpha of the walk and click
		// highlights.
		AnimationCurve fade = AnimationCurve.Linear(0, 1, 0.2f, 0);
		highlights.walkAnimation = highlights.clickAnimation = new HighlightManager.HighlightAnimation { scaleCurve = fade, alphaCurve = fade };
		MakeCharacter(name, "Bertram", new Vector2(0, -2));
		MakeCharacter(name, "Gavin", new Vector2(0, 2));
		// The first door sits at x 6 and any further ones at -6; each room here has one door, so
		// both doors are at x 6.
		for (int i = 0; i < doorsTo.Length; i++)
			Door(name, doorsTo[i], i == 0 ? 6 : -6);
		// Extra objects are added last, so the managers and characters above already exist.
		if (extra != null) extra();
	}

	// The main menu: the save slots and the load panel in the given mode.
	static void Menu(LoadMenuPanel.Mode mode) {
		// A new game starts in RoomA.
		new GameObject("SaveGames").AddComponent<SaveGameInfoHandler>().startSceneName = "RoomA";
		GameObject go = new GameObject("LoadPanel");
		// The panel is wired while inactive and activated last, so its components start only after
		// buttons, dialogue and slots are set.
		go.SetActive(false);
		LoadMenuPanel panel = go.AddComponent<LoadMenuPanel>();
		panel.mode = mode;
		panel.buttons = Child(go, "Buttons").AddComponent<UIWidget>();
		panel.overrideDialogue = Child(go, "Override").AddComponent<UIWidget>();
		// Three slots. A slot's UIButton isEnabled marks whether it is used, and the key of its
		// SceneName UILocalize shows the saved level.
		panel.saveGameButtons = new UIWidget[3];
		for (int i = 0; i < 3; i++) {
			GameObject b = Child(panel.buttons.gameObject, "Slot" + i);
			b.AddComponent<UIButton>();
			Child(b, "SceneName").AddComponent<UILocalize>();
			panel.saveGameButtons[i] = b.AddComponent<UIWidget>();
		}
		go.SetActive(true);
	}

	static void Levels(Action extraA = null) {
		EngineHost.RegisterLevel("RoomA", () => Room("RoomA", extraA, "RoomB"));
		EngineHost.RegisterLevel("RoomB", () => Room("RoomB", null, "RoomA"));
		EngineHost.RegisterLevel("MainMenu", () => Menu(LoadMenuPanel.Mode.LoadGame));
		EngineHost.RegisterLevel("NewGameMenu", () => Menu(LoadMenuPanel.Mode.NewGame));
	}

	static void Load(string level) {
		Application.LoadLevel(level);
		EngineHost.Run(0.1f);
	}

	/// <summary>
	/// Looked up on each use, because every level load builds a new panel.
	/// </summary>
	static LoadMenuPanel Panel { get { return UnityEngine.Object.FindObjectOfType<LoadMenuPanel>(); } }

	// The iris asset: a mesh whose centre closes, with its own camera like the main one.
	static GameObject IrisAsset() {
		// The resource object outlives a test, so the mesh and camera are added only once. Hole
		// vertices sit at ±10 and an outer one at 500; the iris test expects the first to shrink
		// toward the centre while closing, the outer one to stay put, and all to come back at the
		// end.
		GameObject asset = Resources.Load<GameObject>("LoadSceneIris");
		if (asset.transform.Find("BertramIris/default") == null) {
			Mesh mesh = Child(Child(asset, "BertramIris"), "default").AddComponent<MeshFilter>().mesh;
			mesh.vertices = new[] { new Vector3(10, 0, 0), new Vector3(-10, 0, 0), new Vector3(500, 0, 0) };
			GameObject cam = Child(asset, "IrisCamera");
			cam.transform.position = new Vector3(0, 0, -10);
			cam.AddComponent<Camera>().orthographicSize = 5;
			cam.GetComponent<Camera>().orthographic = true;
		}
		LoadSceneIris iris = asset.AddComponent<LoadSceneIris>();
		iris.camera = asset.GetComponentInChildren<Camera>();
		// Scale runs from 0 to 1 over 0.3 s, so at 0.15 s the iris is half closed.
		iris.scaleCurve = AnimationCurve.Linear(0, 0, 0.3f, 1);
		return asset;
	}

	static void Tap(Component target) {
		// World position to screen point through the main camera, so the tap lands on the object.
		EngineHost.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
	}

	static Character Get(string name) { return CharacterManager.instance.GetCharacter(name); }
	static EnterOtherSceneInteraction DoorTo(string to) { return GameObject.Find("DoorTo" + to).GetComponent<EnterOtherSceneInteraction>(); }
	/// <summary>
	/// The point a character should reach: the door's position plus one of its offsets.
	/// </summary>
	static Vector2 At(EnterOtherSceneInteraction door, Vector2 offset) { return door.transform.GetPosition2D() + offset; }

	static void AssertAt(Vector2 expected, Component c) {
		// Passes within 0.05 units; the message carries the object's position.
		Assert.True((c.transform.GetPosition2D() - expected).magnitude < 0.05f, c.name + " at " + c.transform.position);
	}

	public SceneSaveAudioTests() {
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
	}

	// Other test classes load levels without the iris.
	public void Dispose() {
		LoadSceneIris iris = Resources.Load<GameObject>("LoadSceneIris").GetComponent<LoadSceneIris>();
		// Tests that never call IrisAsset leave nothing to remove, hence the null check.
		if (iris != null) UnityEngine.Object.DestroyImmediate(iris);
	}

	// ---- Scene exits ----

	[Fact]
	public void DoubleTapOnExit_LoadsOtherLevel_ArrivalWalksInWithGavin_AndTheFirstRoomIsKept() {
		IrisAsset();
		Levels(() => {
			MakeCharacter("RoomA", "Cat", new Vector2(3, 0));
			GameObject key = new GameObject("KeyOnFloor");
			key.transform.position = new Vector3(-3, -2, -1);
			key.AddComponent<BoxCollider2D>();
			Add<SpriteStateHandler>(key, "RoomA/KeySprite");
			PickUpItemInteraction pick = Add<PickUpItemInteraction>(key, "RoomA/Key");
			pick.itemNameLocalisationKey = "Key";
			pick.dialogue = new Dialogue { sentences = { new Dialogue.Sentence { localisationKey = "A key", duration = 0.2f } } };
		});
		Load("RoomA");
		// Gavin is an inventory item as well as a character.
		InventoryManager.instance.AddItemByName("Gavin", false);
		// Hidden here; after returning to RoomA the cat must still be hidden, so visibility is
		// saved with the room.
		Get("Cat").SetActive(false);
		Tap(GameObject.Find("KeyOnFloor").transform);
		EngineHost.Run(0.5f);
		Assert.True(InventoryManager.instance.IsItemOwnedByName("Key"));
		EnterOtherSceneInteraction door = DoorTo("RoomB");
		Tap(door);
		// The first tap only walks toward the door; the iris appears only with the second.
		EngineHost.Run(0.1f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LoadSceneIris>());
		Tap(door);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LoadSceneIris>());
		// Steps until RoomB is the loaded level, stopping after 300 frames.
		for (int i = 0; i < 300 && Application.loadedLevelName != "RoomB"; i++) EngineHost.Step();
		EngineHost.Run(0.2f);
		// Both start at their door, not at their places in the level.
		Assert.True(Get("Bertram").transform.position.x > 4 && Get("Gavin").transform.position.x > 4);
		EngineHost.Run(4f);
		Assert.Equal("RoomB", Application.loadedLevelName);
		door = DoorTo("RoomA");
		// Door at (6, -2) plus (-3, 0): Bertram ends at (3, -2).
		AssertAt(At(door, door.OnEnterSceneWalkToOffset), Get("Bertram"));
		AssertAt(At(door, door.OnEnterSceneGavinWalkToOffset), Get("Gavin"));

		Tap(door);
		Tap(door);
		EngineHost.Run(4f);
		Assert.Equal("RoomA", Application.loadedLevelName);
		Assert.False(Get("Cat").visible);
		// The key was picked up before leaving, so its collider stays off when the room is loaded
		// again.
		Assert.False(GameObject.Find("KeyOnFloor").GetComponent<Collider2D>().enabled);
		door = DoorTo("RoomB");
		AssertAt(At(door, door.OnEnterSceneWalkToOffset), Get("Bertram"));
	}

	// The walk to a door close by ends while the iris closes; the level still loads once, so the
	// arrival walks all the way in.
	[Fact]
	public void DoubleTapNearExit_WalkEndingUnderTheIris_LoadsTheLevelOnce() {
		IrisAsset();
		Levels();
		Load("RoomA");
		EnterOtherSceneInteraction door = DoorTo("RoomB");
		// The walk point is (5, -2), so Bertram starts at (4.7, -2), close enough to arrive while
		// the iris is closing.
		Get("Bertram").mover.Teleport(At(door, door.pointToWalkToOffset) + new Vector2(-0.3f, 0));
		Tap(door);
		Tap(door);
		EngineHost.Run(4f);
		Assert.Equal("RoomB", Application.loadedLevelName);
		door = DoorTo("RoomA");
		AssertAt(At(door, door.OnEnterSceneWalkToOffset), Get("Bertram"));
	}

	// ---- The iris ----

	[Fact]
	public void Iris_ClosesOverTheTapPoint_LoadsOnlyWhenClosed_ThenOpensOverTheDoorBackAndGoes() {
		IrisAsset();
		Levels();
		Load("RoomA");
		Vector2 doorB = DoorTo("RoomB").transform.GetPosition2D();
		CameFromSceneMessage.CreateMessage("Bertram");
		// The hole is placed over the screen point given here, the door to RoomB.
		LevelLoadManager.LoadLevel("RoomB", Camera.main.WorldToScreenPoint(doorB), false);
		LoadSceneIris iris = UnityEngine.Object.FindObjectOfType<LoadSceneIris>();
		Transform hole = iris.transform.Find("BertramIris/default");
		Mesh mesh = hole.GetComponent<MeshFilter>().mesh;
		Assert.True(iris.animating);
		AssertAt(doorB, hole);
		EngineHost.Run(0.15f);
		// At 0.15 s the iris is only half closed, so RoomA is still loaded and the first vertex
		// lies between 1 and 9.
		Assert.Equal("RoomA", Application.loadedLevelName);
		Assert.InRange(mesh.vertices[0].x, 1f, 9f);
		Assert.Equal(new Vector3(500, 0, 0), mesh.vertices[2]);
		EngineHost.Run(0.25f);
		Assert.Equal("RoomB", Application.loadedLevelName);
		// After the load the hole opens over the door that leads back.
		AssertAt(DoorTo("RoomA").transform.GetPosition2D(), hole);
		EngineHost.Run(0.5f);
		// The iris object has been destroyed; Unity's null comparison is true for it.
		Assert.True(iris == null);
		Assert.Equal(new Vector3(10, 0, 0), mesh.vertices[0]);

		// With true the level loads without an iris, one Step later.
		LevelLoadManager.LoadLevel("RoomA", true);
		Assert.Null(UnityEngine.Object.FindObjectOfType<LoadSceneIris>());
		EngineHost.Step();
		Assert.Equal("RoomA", Application.loadedLevelName);
	}

	// ---- Save games ----

	[Fact]
	public void SavedGame_ProgramRestarted_SlotLoadedAgain_RestoresItemsTokensChainAndPositions() {
		Func<StoryEventManager> chain = () => {
			StoryEventManager story = Add<StoryEventManager>(new GameObject("Chain"), "RoomA/Chain");
			// Runs first and gives "met"; the chain then waits on "door", which never comes, so
			// the saved index is 1.
			story.events.Add(ScriptableObject.CreateInstance<GiveTokenStoryEvent>());
			((GiveTokenStoryEvent)story.events[0]).token = "met";
			story.events.Add(ScriptableObject.CreateInstance<HasTokenConditionStoryEvent>());
			((HasTokenConditionStoryEvent)story.events[1]).token = "door";
			return story;
		};
		Levels(() => chain());
		Load("NewGameMenu");
		// In new-game mode the first button starts a game in slot 0.
		Panel.Button1Pressed();
		EngineHost.Run(0.5f);
		Assert.Equal("RoomA", Application.loadedLevelName);
		InventoryManager.instance.AddItemByName("Key", false);
		Get("Bertram").mover.MoveToPoint(new Vector2(2, -1), null);
		EngineHost.Run(2f);
		EngineHost.Quit();

		EngineHost.Reset();
		Levels(() => chain());
		Load("MainMenu");
		// Only slot 0 was played, so only its button is enabled.
		Assert.True(Panel.saveGameButtons[0].GetComponent<UIButton>().isEnabled);
		Assert.False(Panel.saveGameButtons[1].GetComponent<UIButton>().isEnabled);
		Assert.Equal("RoomA", Panel.saveGameButtons[0].transform.Find("SceneName").GetComponent<UILocalize>().key);
		Panel.Button1Pressed();
		EngineHost.Run(0.5f);
		Assert.Equal("RoomA", Application.loadedLevelName);
		Assert.True(InventoryManager.instance.IsItemOwnedByName("Key"));
		Assert.True(TokenManager.instance.HasToken("met"));
		Assert.Equal(1, UnityEngine.Object.FindObjectOfType<StoryEventManager>().currentIndex);
		AssertAt(new Vector2(2, -1), Get("Bertram"));
	}

	[Fact]
	public void NewGameOverUsedSlot_AsksFirst_NoKeepsIt_YesStartsAfresh_AndSlotsKeepApart() {
		Levels();
		Load("NewGameMenu");
		// The second button uses slot 1.
		Panel.Button2Pressed();
		EngineHost.Run(0.2f);
		InventoryManager.instance.AddItemByName("Key", false);
		LevelLoadManager.LoadLevel("RoomB", false);
		EngineHost.Run(0.2f);
		EngineHost.Quit();

		EngineHost.Reset();
		Levels();
		Load("NewGameMenu");
		Assert.Equal("RoomB", Panel.saveGameButtons[1].transform.Find("SceneName").GetComponent<UILocalize>().key);
		// Slot 0 starts fresh, without the key held in slot 1.
		Panel.Button1Pressed();
		EngineHost.Run(0.2f);
		Assert.False(InventoryManager.instance.IsItemOwnedByName("Key"));
		// The key names slot 1 directly and loads its saved room and items.
		SaveGameInfoHandler.instance.LoadGame("UnusedSaveGame1");
		EngineHost.Run(0.2f);
		Assert.Equal("RoomB", Application.loadedLevelName);
		Assert.True(InventoryManager.instance.IsItemOwnedByName("Key"));
		EngineHost.Quit();

		EngineHost.Reset();
		Levels();
		Load("NewGameMenu");
		Panel.Button2Pressed();
		EngineHost.Run(0.1f);
		Assert.Equal("NewGameMenu", Application.loadedLevelName);
		// Slot 1 is used, so the menu asks before overwriting: the override dialogue replaces the
		// buttons and no level loads.
		Assert.True(Panel.overrideDialogue.gameObject.activeSelf);
		Assert.False(Panel.buttons.gameObject.activeSelf);
		Panel.OnOverrideNo();
		Assert.True(Panel.buttons.gameObject.activeSelf);
		// No leaves slot 1's saved data in PlayerPrefs.
		Assert.NotEqual("", PlayerPrefs.GetString("UnusedSaveGame1"));
		Panel.Button2Pressed();
		Panel.OnOverrideYes();
		EngineHost.Run(0.2f);
		// Yes starts the slot fresh in the start scene, without the key.
		Assert.Equal("RoomA", Application.loadedLevelName);
		Assert.False(InventoryManager.instance.IsItemOwnedByName("Key"));
	}

	[Fact]
	public void CreditsAfterTheEnd_ResetTheSlot() {
		Levels(() => {
			GameObject paper = new GameObject("Newspaper");
			paper.AddComponent<ShowNewspaperMessage>();
			StoryEventManager story = Add<StoryEventManager>(new GameObject("Chain"), "RoomA/Chain");
			// The chain waits on "end", sends Persist to the newspaper and then enters the
			// credits.
			story.events.Add(ScriptableObject.CreateInstance<HasTokenConditionStoryEvent>());
			((HasTokenConditionStoryEvent)story.events[0]).token = "end";
			SendMessageStoryEvent send = ScriptableObject.CreateInstance<SendMessageStoryEvent>();
			send.reciever = paper;
			send.methodName = "Persist";
			story.events.Add(send);
			story.events.Add(ScriptableObject.CreateInstance<EnterSceneStoryEvent>());
			((EnterSceneStoryEvent)story.events[2]).sceneName = "CreditsMenu";
		});
		EngineHost.RegisterLevel("CreditsMenu", () => new GameObject("Credits").AddComponent<CreditsGUI>().creditsRoll = new GameObject("Roll").transform);
		Load("NewGameMenu");
		Panel.Button1Pressed();
		EngineHost.Run(0.2f);
		SaveGameInfoHandler.instance.SendMessage("OnApplicationPause", true);   // the slot list is stored as used
		InventoryManager.instance.AddItemByName("Key", false);
		TokenManager.instance.AddToken("end");
		EngineHost.Run(0.2f);
		Assert.Equal("CreditsMenu", Application.loadedLevelName);
		Assert.NotEqual("", PlayerPrefs.GetString("UnusedSaveGame0"));
		EngineHost.Tap(Vector2.zero);
		EngineHost.Run(0.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(EngineHost.errors);
		// After the credits slot 0 is reset: progress -1, its PlayerPrefs entry emptied and its
		// button disabled.
		Assert.Equal(-1f, SaveGameInfoHandler.instance.saveGameInfos[0].progress);
		Assert.Equal("", PlayerPrefs.GetString("UnusedSaveGame0"));
		Assert.False(SaveGameInfoHandler.HasDefaultSaveGame());
		Assert.False(Panel.saveGameButtons[0].GetComponent<UIButton>().isEnabled);
		EngineHost.Quit();

		EngineHost.Reset();
		Levels();
		Load("MainMenu");
		// The reset survives a restart.
		Assert.False(Panel.saveGameButtons[0].GetComponent<UIButton>().isEnabled);
		ResetSaveGameMessage.CreateMessage();   // reset again while the slot is current: play goes on in it
		Load("MainMenu");
		LevelLoadManager.LoadLevel("RoomB", false);
		// The slot's last level follows each load.
		Assert.Equal("RoomB", SaveGameInfoHandler.instance.saveGameInfos[0].lastLevel);
	}

	// OnClickGoToScene enters its scene through slot 0; a tinted sprite's colour is saved there and
	// comes back when the program restarts and goes there again.
	[Fact]
	public void GoToScene_LoadsThroughSlotZero_AndASpriteTintComesBackAfterARestart() {
		Color tint = new Color(1, 0.5f, 0.25f, 0.75f);
		Func<SpriteRenderer> enter = () => {
			Levels();
			// RoomB is registered again, this time with a lamp whose sprite colour is saved.
			EngineHost.RegisterLevel("RoomB", () => Room("RoomB", () => Add<SerialiseSpriteTint>(new GameObject("Lamp"), "RoomB/Lamp"), "RoomA"));
			Load("MainMenu");
			OnClickGoToScene go = new GameObject("Go").AddComponent<OnClickGoToScene>();
			go.sceneName = "RoomB";
			go.GoToScene();
			EngineHost.Run(0.2f);
			Assert.Equal("RoomB", Application.loadedLevelName);
			// Going to a scene from the menu plays in slot 0.
			Assert.Equal("UnusedSaveGame0", SerialisationManager.instance.currentSaveGameKey);
			return GameObject.Find("Lamp").GetComponent<SpriteRenderer>();
		};
		SpriteRenderer lamp = enter();
		Assert.Equal(Color.white, lamp.color);
		lamp.color = tint;
		// Saved explicitly, since the restart below calls Reset without Quit.
		SerialisationManager.instance.Save();

		EngineHost.Reset();
		Assert.Equal(tint, enter().color);
	}

	// ---- Audio ----

	[Fact]
	public void SoundSource_PlaysRandomClip_Loops_Stops_AndResumesFromASave() {
		AudioClip[] clips = { Clip("a", 1), Clip("b", 1), Clip("c", 1) };
		Levels(() => {
			SoundSource s = Add<SoundSource>(new GameObject("Radio"), "RoomA/Radio");
			s.clipsToPlay = clips;
			s.loop = true;
			// Pitch fixed at 1 keeps playback time equal to elapsed time: after 1.5 s a looping 1
			// s clip is at 0.5 s.
			s.minPitch = s.maxPitch = 1;
		});
		Load("RoomA");
		SoundSource radio = UnityEngine.Object.FindObjectOfType<SoundSource>();
		Assert.False(radio.isPlaying);
		radio.Play();
		// Found by isPlaying, since the pool holds other players too.
		AudioPlayer player = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioPlayer>(), p => p.source.isPlaying);
		Assert.Contains(player.source.clip, clips);
		EngineHost.Run(1.5f);
		player = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioPlayer>(), p => p.source.isPlaying);
		Assert.InRange(player.source.time, 0.4f, 0.6f);
		// Saved at about 0.5 s and then stopped, so the later run can only be playing because of
		// the save.
		SerialisationManager.instance.Save();
		radio.Stop();
		Assert.False(Array.Exists(UnityEngine.Object.FindObjectsOfType<AudioPlayer>(), p => p.source.isPlaying));
		EngineHost.Run(1.5f);
		Assert.False(Array.Exists(UnityEngine.Object.FindObjectsOfType<AudioPlayer>(), p => p.source.isPlaying));

		EngineHost.Reset();
		// The rebuilt radio has no loop or pitch set; it must still resume near the saved 0.5 s.
		Levels(() => Add<SoundSource>(new GameObject("Radio"), "RoomA/Radio").clipsToPlay = clips);
		Load("RoomA");
		player = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioPlayer>(), p => p.source.isPlaying);
		Assert.True(UnityEngine.Object.FindObjectOfType<SoundSource>().isPlaying);
		Assert.InRange(player.source.time, 0.5f, 0.75f);
	}

	[Fact]
	public void AudioPool_NoneFree_PlaysNothing_UntilOneIsReleased_KeepsItsPitch_FootstepsAtTheFoot() {
		Levels();
		Load("RoomA");
		List<AudioPlayer> held = new List<AudioPlayer>();
		AudioPlayer p;
		while (AudioPool.GetAudioPlayer(out p)) held.Add(p);
		SoundSource s = Add<SoundSource>(new GameObject("Bell"), "Bell");
		s.clipsToPlay = new[] { Clip("bell", 1) };
		s.minPitch = s.maxPitch = 0.5f;
		s.Play();
		// With the pool empty, Play leaves the bell silent.
		Assert.False(s.isPlaying);
		held[0].Release();
		s.Play();
		Assert.True(s.isPlaying);
		EngineHost.Step();
		// The freed player is reused and gets the fixed pitch of 0.5.
		Assert.Equal(0.5f, held[0].source.pitch);
		NGUITools.soundVolume = 0.5f;
		EngineHost.Step();
		float volume = held[0].source.volume;
		for (int i = 0; i < 2; i++) { held[0].Play(); EngineHost.Step(); }
		Assert.Equal(volume, held[0].source.volume);   // a replay keeps its volume under the global one

		foreach (AudioPlayer h in held) h.Release();
		Character bertram = Get("Bertram");
		// The foot is moved away from the character, so a step sound at (1, -3, 0) shows it plays
		// at the foot.
		bertram.transform.Find("FootCollider").position = new Vector3(1, -3, 0);
		GameObject step = EngineHost.CreatePrefab("Step");
		SoundSource stepSource = Add<SoundSource>(step, "");
		stepSource.clipsToPlay = new[] { Clip("step", 0.2f) };
		// The prefab's source is left out of saves.
		stepSource.dontSerialise = true;
		FootstepContainer feet = null;
		EngineHost.BuildScene(() => {
			feet = bertram.transform.Find("WalkSprite").gameObject.AddComponent<FootstepContainer>();
			feet.footstepSource = stepSource;
		});
		feet.SendMessage("PlayFootstep");
		// Found by the step clip, since the pool holds other players.
		AudioPlayer footstep = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioPlayer>(), a => a.source.clip == stepSource.clipsToPlay[0]);
		Assert.Equal(new Vector3(1, -3, 0), footstep.transform.position);
	}

	[Fact]
	public void Music_DuckedWhileDialogueRuns_SettingMutes() {
		Levels();
		Load("RoomA");
		AudioSource music = MusicController.playingInstance.GetComponent<AudioSource>();
		Assert.Equal("calm", music.clip.name);
		Assert.Equal(1f, music.volume);
		// A 0.5 s line: the music is ducked at 0.2 s and back to full volume by 0.8 s.
		Get("Bertram").RunDialogue(new Dialogue { sentences = { new Dialogue.Sentence { localisationKey = "Hello", duration = 0.5f } } });
		EngineHost.Run(0.2f);
		Assert.True(music.volume < 1f);
		EngineHost.Run(0.6f);
		Assert.Equal(1f, music.volume);
		MusicPlayer.musicEnabled = false;
		EngineHost.Step();
		// Read after one Step with music off.
		float muted = music.volume;
		// Set back before asserting, so a failure cannot leave the static flag off for later
		// tests.
		MusicPlayer.musicEnabled = true;
		Assert.Equal(0f, muted);
	}
}

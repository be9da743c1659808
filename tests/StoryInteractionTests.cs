/*
 * Drives a whole room, built in code through EngineHost.BuildScene, and checks story chains, tap
 * interactions and debug tools frame by frame. Each test calls Room with an optional callback that
 * adds its own objects to the build. It then advances time with Run or TapAndRun, which step the
 * host at sixty frames a second and record each new text on the dialogue label into said. The
 * assertions read those records, StoryEventManager.currentIndex and the manager singletons. Tests
 * about saving quit and reset the host partway through and build the room again to see what came
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Story chains, interactions on tap, debug tools, in a room built in code.
public class StoryInteractionTests : IDisposable {
	/// <summary>
	/// Every non-empty label text, in the order it appeared, appended by Run. A line shown twice in
	/// a row is recorded again only if the label showed something else between, empty included. The
	/// field lives on the test instance, so a host Reset inside a test does not clear it.
	/// </summary>
	List<string> said = new List<string>();
	/// <summary>
	/// Label text seen on the last stepped frame. It is kept across Run calls so that a line still
	/// showing when one Run ends is not counted again by the next.
	/// </summary>
	string shown = "";
	/// <summary>
	/// Raised through DialogueManager.onRunDialogueStarted, which Room subscribes to. It counts
	/// dialogue runs whether or not their text differs from what the label already shows.
	/// </summary>
	int linesStarted;

	/// <summary>
	/// Adds the component and, for a SerialisationBehaviour, sets its serialisationGuid; other
	/// components come back untouched. The save tests rebuild objects under the same guid and
	/// expect their state back, so a guid here must match between the two builds.
	/// </summary>
	static T Add<T>(GameObject go, string guid = null) where T : Component {
		T c = go.AddComponent<T>();
		if (c is SerialisationBehaviour) (c as SerialisationBehaviour).serialisationGuid = guid;
		return c;
	}

	/// <summary>
	/// Used for the character sprite parts and the inventory bar hierarchy, which are later found
	/// by name under their parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// The localisation key doubles as the text the assertions expect on the label, so Say("hello")
	/// is recorded as "hello". Each line lasts half a second, and the Run lengths in the tests lean
	/// on that.
	/// </summary>
	static Dialogue Say(string key) {
		return new Dialogue { sentences = { new Dialogue.Sentence { localisationKey = key, duration = 0.5f } } };
	}

	/// <summary>
	/// Lets a caller fill the event's fields before it joins a chain; with no setter the event
	/// keeps its defaults.
	/// </summary>
	static T Ev<T>(Action<T> set = null) where T : StoryEvent {
		T e = ScriptableObject.CreateInstance<T>();
		if (set != null) set(e);
		return e;
	}

	/// <summary>
	/// Events run in argument order, and the indices the tests assert count from zero in that
	/// order. Every chain made here is named and keyed "Chain", which is how a chain rebuilt after
	/// a restart finds its saved position.
	/// </summary>
	static StoryEventManager Chain(params StoryEvent[] events) {
		StoryEventManager chain = Add<StoryEventManager>(new GameObject("Chain"), "Chain");
		chain.events.AddRange(events);
		return chain;
	}

	/// <summary>
	/// The name serves as GameObject name and guid, and it is the name
	/// CharacterManager.GetCharacter and the story events look the character up by. nav may be
	/// null, as it is for Gavin, who is only teleported, turned or given a graph by a story event.
	/// </summary>
	static Character MakeCharacter(string name, Vector2 position, GraphProvider nav) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		foreach (string part in new[] { "WalkSprite", "TalkSprite" }) {
			GameObject sprite = Child(go, part);
			sprite.AddComponent<SpriteRenderer>();
			sprite.AddComponent<Animator>();
		}
		// Find succeeds because the loop above has just created the TalkSprite child.
		go.transform.Find("TalkSprite").gameObject.AddComponent<Unigayo.Lipsync2DAnimator>();
		go.AddComponent<CharacterHeading>();
		go.AddComponent<CharacterAnimationController>();
		go.AddComponent<WalkStateAnimator>();
		go.AddComponent<TalkStateAnimator>();
		go.AddComponent<CharacterStateMachine>();
		go.AddComponent<CharacterMover>().navGraph = nav;
		// Character is added last, once the sprite parts and the other character components exist,
		// and it is what the caller gets back.
		return Add<Character>(go, name);
	}

	/// <summary>
	/// A rectangle from x -8 to 8 and y -4 to 1 at depth z. Every walk target the tests use, such
	/// as (2, -2) or (6, -3), lies inside it.
	/// </summary>
	static GraphProvider Floor(string name, float z) {
		GameObject floor = new GameObject(name);
		floor.transform.position = new Vector3(0, 0, z);
		floor.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-8, -4), new Vector2(8, -4), new Vector2(8, 1), new Vector2(-8, 1) };
		floor.AddComponent<TouchWall>();
		// The container is returned as the GraphProvider that a mover or a SetNavGraph event
		// takes.
		return floor.AddComponent<PolygonGraphContainer>();
	}

	// Something to tap: a sprite with a collider in front of the floor, and its interaction.
	static T Thing<T>(string name, Vector2 at) where T : Component {
		// Depth -1 puts the thing nearer the camera at -10 than the floor at 0. The box collider
		// keeps its default size unless a test widens it, as the popups are widened to 20 by 20 so
		// a tap anywhere lands on them. The name is also the guid.
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(at.x, at.y, -1);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		return Add<T>(go, name);
	}

	static InventoryItem Item(string key, InventoryItem.TypeOfUse use = InventoryItem.TypeOfUse.Once) {
		// Every item gets a default line of its key followed by " won't do"; only Coin is made
		// usable more than once in the room's database.
		return new InventoryItem { nameLocalisationKey = key, typeOfUse = use, defaultUseDialogue = { Say(key + " won't do") } };
	}

	// The room: cameras, dialogue label, managers, inventory bar, floor and Bertram; then one frame.
	void Room(Action extra = null) {
		// extra runs at the end of the build, so a test's own objects exist before the first
		// frame, and objects it makes can refer to Bertram and the managers.
		EngineHost.BuildScene(() => {
			// Orthographic size 5 shows ten world units vertically around the origin. Tap turns
			// world points into screen points through this camera, tagged MainCamera so that
			// Camera.main finds it.
			GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
			cam.transform.position = new Vector3(0, 0, -10);
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 5;
			GameObject ui = new GameObject("UI Camera") { tag = "UICamera" };
			ui.AddComponent<Camera>();
			// Run looks the label up by this tag each time.
			GameObject label = new GameObject("Dialogue") { tag = "Dialogue" };
			label.AddComponent<UILabel>();
			label.AddComponent<UILocalize>();
			GameObject m = new GameObject("Managers");
			new GameObject("Serialisation").AddComponent<SerialisationManager>();
			Add<TokenManager>(m, "TokenManager");
			// Mask 1 covers only layer 0. The condition test moves the foot and the gate to layer
			// 9 so that taps pass them and reach the floor.
			Add<TouchManager>(m, "TouchManager").mask = 1;
			// Bertram is the character that walks and acts on taps until a story event hands
			// control to someone else.
			Add<CharacterManager>(m, "CharacterManager").StandardInteractiveCharacter = "Bertram";
			InventoryDatabase db = ScriptableObject.CreateInstance<InventoryDatabase>();
			// The order matters: the condition test reaches Key as items[0]. Gavin is an item too,
			// which is what selecting him through his interaction puts in the inventory.
			db.items.AddRange(new[] { Item("Key"), Item("Coin", InventoryItem.TypeOfUse.Multiple), Item("Letter"), Item("Gavin") });
			Add<InventoryManager>(m, "InventoryManager").database = db;
			DialogueManager dialogue = m.AddComponent<DialogueManager>();
			dialogue.audioContainers = new List<DialogueAudioMappingContainer>();
			m.AddComponent<ConversationTimelineManager>();
			MusicController music = new GameObject("Music").AddComponent<MusicController>();
			// Mood index 0 is calm and 1 is tense; the scene test reads moods[1] for tense. Each
			// clip holds 44100 samples at 44100 Hz, one second of sound.
			foreach (string mood in new[] { "calm", "tense" })
				music.moods.Add(new MusicController.Mood { name = mood, clip = AudioClip.Create(mood, 44100, 1, 44100, false) });
			GameObject prefab = EngineHost.CreatePrefab("Highlight");
			prefab.AddComponent<SpriteRenderer>();
			HighlightManager highlights = m.AddComponent<HighlightManager>();
			highlights.walkHighlightPrefab = prefab.AddComponent<TouchPromptCircle>();
			highlights.singleTapClip = AudioClip.Create("Tap", 4410, 1, 44100, false);
			// One category, "Default", which is also the standard category, so every interaction
			// uses the walk highlight prefab.
			highlights.standardHighlightCategoryName = "Default";
			highlights.highlightCategories.Add(new HighlightManager.HighlightCategory { interactionTypeName = "Default", highlightPrefab = highlights.walkHighlightPrefab });
			// Falls linearly from 1 to 0 over 0.2 seconds, and is shared by scale and alpha for
			// both the walk and the click highlight.
			AnimationCurve fade = AnimationCurve.Linear(0, 1, 0.2f, 0);
			highlights.walkAnimation = highlights.clickAnimation = new HighlightManager.HighlightAnimation { scaleCurve = fade, alphaCurve = fade };
			// The bar is later found by the name "Inventory", both by the SendMessage event and by
			// the inventory button. Its InventorySlide child carries the TweenPosition and the
			// ItemGrid holds the slots.
			GameObject bar = new GameObject("Inventory");
			InventoryGUI gui = Add<InventoryGUI>(bar, "InventoryGUI");
			gui.anchor = bar.AddComponent<UIAnchor>();
			gui.uiCamera = ui.AddComponent<UICamera>();
			gui.hoverHighlight = Child(bar, "Hover").AddComponent<UI2DSprite>();
			// Rises from 0 to 1 over 0.2 seconds and is used for the bar sliding both in and out.
			gui.tweenCurveIn = gui.tweenCurveOut = AnimationCurve.Linear(0, 0, 0.2f, 1);
			Child(Child(bar, "InventorySlide"), "ItemGrid").AddComponent<UIGrid>();
			bar.transform.Find("InventorySlide").gameObject.AddComponent<TweenPosition>();
			// Bertram starts at (-4, -2) on the floor at depth 0; the tests measure his walks from
			// here.
			MakeCharacter("Bertram", new Vector2(-4, -2), Floor("Floor", 0));
			if (extra != null) extra();
		});
		// Subscribed after the build, once DialogueManager.instance exists.
		DialogueManager.instance.onRunDialogueStarted += () => linesStarted++;
		EngineHost.Step();
	}

	/// <summary>
	/// Needs Room to have built the main camera first.
	/// </summary>
	static void Tap(Vector2 world) {
		EngineHost.Tap(Camera.main.WorldToScreenPoint(world));
	}

	// Runs frames, noting every line the dialogue label shows.
	void Run(float seconds) {
		UILabel label = GameObject.FindGameObjectWithTag("Dialogue").GetComponent<UILabel>();
		// Frames are 1/60 second. Run(0.5f) steps about thirty frames; the exact count depends on
		// how the float sum rounds.
		for (float t = 0; t < seconds; t += 1f / 60f) {
			EngineHost.Step();
			// An empty label is never recorded, so gaps between lines leave no entries.
			if (label.text != "" && label.text != shown) said.Add(label.text);
			shown = label.text;
		}
	}

	void TapAndRun(Vector2 world, float seconds = 1f) {
		Tap(world);
		Run(seconds);
	}

	/// <summary>
	/// Looks characters up by the name given to MakeCharacter.
	/// </summary>
	static Character Get(string name) { return CharacterManager.instance.GetCharacter(name); }

	static void AssertAt(Vector2 expected, Component c) {
		// Compares only the 2D position, within 0.05 world units, so depth differences such as
		// Gavin at -1 do not matter.
		Assert.True((c.transform.GetPosition2D() - expected).magnitude < 0.05f);
	}

	/// <summary>
	/// xUnit makes a new instance for each test, so each test starts from a reset host and with
	/// nothing stored in PlayerPrefs by an earlier test.
	/// </summary>
	public StoryInteractionTests() {
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// xUnit calls this after each test, so an error the host logged fails a test even when all its
	/// assertions passed.
	/// </summary>
	public void Dispose() {
		Assert.Empty(EngineHost.errors);
	}

	// ---- Story chains ----

	[Fact]
	public void StoryChain_RunsInOrder_WaitsOnExitCondition_AndResumesFromItsSave() {
		// Built through a function so the same chain can be made again after the restart. Index 0
		// passes at once because "never" is not held, and index 2 holds the chain until "door" is
		// given.
		Func<StoryEventManager> chain = () => Chain(
			Ev<DoesNotHaveTokenStoryEvent>(e => e.token = "never"),
			Ev<GiveTokenStoryEvent>(e => e.token = "met"),
			Ev<HasTokenConditionStoryEvent>(e => e.token = "door"),
			Ev<GiveItemStoryEvent>(e => e.itemKey = "Key"),
			Ev<DelayStoryEvent>(e => e.duration = 1f),
			Ev<TakeItemStoryEvent>(e => e.itemName = "Key"),
			Ev<GiveTokenStoryEvent>(e => e.token = "done"));
		StoryEventManager story = null;
		Room(() => story = chain());
		// Half a second is enough to pass events 0 and 1 and reach the wait for "door" at index 2.
		Run(0.5f);
		Assert.True(TokenManager.instance.HasToken("met"));
		Assert.Equal(2, story.currentIndex);
		TokenManager.instance.AddToken("door");
		// With "door" given, index 3 hands over the Key and the chain stops on the one-second
		// delay at index 4.
		Run(0.5f);
		Assert.Equal(4, story.currentIndex);
		Assert.True(InventoryManager.instance.IsItemOwnedByName("Key"));

		// The chain, the token and the Key are expected to survive a quit and a fresh build with
		// the same guids.
		EngineHost.Quit();
		EngineHost.Reset();
		Room(() => story = chain());
		Assert.Equal(4, story.currentIndex);
		Assert.True(TokenManager.instance.HasToken("door") && InventoryManager.instance.IsItemOwnedByName("Key"));
		// 0.7 seconds is less than the delay's full second, so the test counts on the restored
		// chain not starting a whole new delay before it takes the Key and gives "done".
		Run(0.7f);
		Assert.True(story.finished);
		Assert.True(TokenManager.instance.HasToken("done"));
		Assert.False(InventoryManager.instance.IsItemOwnedByName("Key"));
		// Rewind starts again from the first event. With "door" still held and "never" still
		// absent, the chain runs straight back to the one-second delay at index 4 within a tenth
		// of a second.
		story.Rewind(null);
		Run(0.1f);
		Assert.Equal(4, story.currentIndex);
	}

	[Fact]
	public void FastForward_PassesEachWaitAsPlayingWould_AndRewindStartsAgainFresh() {
		StoryEventManager story = null;
		Room(() => story = Chain(
			Ev<WalkStoryEvent>(e => e.destination = new Vector2(2, -2)),
			Ev<ShakeCameraStoryEvent>(e => { e.shakeCurve = AnimationCurve.Linear(0, 0.1f, 1, 0); e.endImmediadly = false; }),
			Ev<HasTokenConditionStoryEvent>(e => e.token = "lamp"),
			Ev<DoesNotOwnItemConditionStoryEvent>(e => e.itemName = "Key"),
			Ev<OwnsItemConditionStoryEvent>(e => e.itemName = "Coin"),
			Ev<RewindStoryChainStoryEvent>()));
		// Added after the first frame but before the chain gets to the shake, which needs it on
		// the camera.
		Camera.main.gameObject.AddComponent<CameraShake>();
		// Owning the Key means the condition at index 3 cannot hold on its own; only
		// fast-forwarding it does.
		InventoryManager.instance.AddItemByName("Key", true);
		// A disable token held from outside the chain. The asserts below check that
		// fast-forwarding leaves it alone and that input comes back only once it is removed.
		TokenCounter.Token held = TouchManager.instance.disabledTokenCounter.AddToken();
		Run(0.5f);
		// Fast-forwarding the walk puts Bertram at its destination with no frame stepped.
		story.FastForward();
		AssertAt(new Vector2(2, -2), Get("Bertram"));
		Assert.True(TouchManager.instance.InputDisabled);
		TouchManager.instance.disabledTokenCounter.RemoveToken(held);
		Assert.False(TouchManager.instance.InputDisabled);
		// 0.6 seconds is shorter than the one-second shake curve, so the chain is still on the
		// shake at index 1 when the loop starts.
		Run(0.6f);
		// Each call passes one wait: the shake, then "lamp", then the Key condition. The index
		// after each call is i: 2, then 3, then 4.
		for (int i = 2; i <= 4; i++) {
			story.FastForward();
			Assert.Equal(i, story.currentIndex);
		}
		// Passing a condition makes it hold, giving the lamp token and taking away the Key.
		Assert.True(TokenManager.instance.HasToken("lamp"));
		Assert.False(InventoryManager.instance.IsItemOwnedByName("Key"));
		// Passing the Coin wait gives the Coin and reaches the rewind event, after which the chain
		// is on index 1, the shake.
		story.FastForward();
		Assert.True(InventoryManager.instance.IsItemOwnedByName("Coin"));
		Assert.Equal(1, story.currentIndex);
		InventoryManager.instance.AddItemByName("Key", false);   // a lap past the shake would stop at the Key
		// 0.6 seconds is again under the shake's full second, so the chain stays at index 1.
		Run(0.6f);
		Assert.Equal(1, story.currentIndex);
		Assert.False(story.finished);
	}

	[Fact]
	public void StoryEvents_WalkTeleportTurnHideAndHandOverControl() {
		StoryEventManager story = null;
		GraphProvider otherFloor = null;
		Room(() => {
			// Gavin has no nav graph until the SetNavGraph event gives him the upstairs floor.
			Character gavin = MakeCharacter("Gavin", new Vector2(-5, -3), null);
			otherFloor = Floor("Upstairs", 5);
			story = Chain(
				Ev<WalkStoryEvent>(e => e.destination = new Vector2(2, -2)),
				Ev<TeleportCharacterStoryEvent>(e => { e.characterName = "Gavin"; e.destination = new Vector2(5, -3); }),
				Ev<ChangeHeadingStoryEvent>(e => { e.characterName = "Gavin"; e.heading = CharacterHeading.Heading.W; }),
				Ev<SetCharacterStateStoryEvent>(e => { e.characterName = "Gavin"; e.visible = false; }),
				Ev<WalkStoryEvent>(e => { e.characterName = "Gavin"; e.destination = Vector2.zero; }),
				Ev<DelayStoryEvent>(e => e.duration = 1f),
				Ev<SetInteractiveCharacterStoryEvent>(e => { e.character = gavin; e.moveCharacterToPoint = false; }),
				Ev<SetNavGraphStoryEvent>(e => { e.characterName = "Gavin"; e.navGraph = otherFloor; }),
				Ev<ChangeInputStateStoryEvent>(e => e.state = false));
		});
		// Bertram's walk covers six units, from x -4 to 2, and after one second it still holds the
		// chain at index 0 with input disabled.
		Run(1f);
		Assert.True(TouchManager.instance.InputDisabled);
		Assert.Equal(0, story.currentIndex);
		// By now Bertram has arrived, and the chain has passed Gavin's teleport, turn, hiding and
		// walk to reach the delay at index 5.
		Run(1.5f);
		AssertAt(new Vector2(2, -2), Get("Bertram"));
		Assert.Equal(5, story.currentIndex);
		Assert.False(Get("Gavin").visible);
		// After the delay, handing control to Gavin shows him and hides Bertram, and the last
		// event switches input off.
		Run(1f);
		Assert.True(story.finished);
		Character gavin = Get("Gavin");
		Assert.True(gavin.visible && !Get("Bertram").visible);
		AssertAt(new Vector2(5, -3), gavin);
		// The heading is stored as an int, so the enum is cast to compare.
		Assert.Equal((int)CharacterHeading.Heading.W, gavin.characterHeading.heading);
		Assert.Same(gavin, CharacterManager.instance.interactiveCharacter);
		Assert.Same(otherFloor, gavin.mover.navGraph);
		Assert.False(TouchManager.instance.inputEnabled);
	}

	[Fact]
	public void StoryEvents_DialogueConversationInspectAndHint() {
		StoryEventManager story = null;
		InspectPopup popup = null;
		GameObject root = null;
		Room(() => {
			MakeCharacter("Gavin", new Vector2(4, -3), null);
			// The hint widget is created under this root; the final assertion reads its first
			// child.
			root = new GameObject("UI Root") { tag = "UIRoot" };
			root.AddComponent<UIRoot>();
			Hint hint = Thing<Hint>("Hint", new Vector2(1, 1));
			hint.hintPrefabTouch = EngineHost.CreatePrefab("HintWidget").AddComponent<UIWidget>();
			hint.fadeCurveIn = AnimationCurve.Linear(0, 0, 0.2f, 1);
			popup = Thing<InspectPopup>("Painting", Vector2.zero);
			// Widened so the tap at the origin later lands on the popup.
			popup.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
			popup.objects.Add(new InspectPopup.InspectObject { dialogue = Say("a fine painting") });
			Conversation talk = ScriptableObject.CreateInstance<Conversation>();
			talk.lines.Add(new Conversation.Line { characterName = "Bertram", dialogue = Say("shall we") });
			talk.lines.Add(new Conversation.Line { characterName = "Gavin", dialogue = Say("we shall") });
			story = Chain(
				Ev<DialogueStoryEvent>(e => e.dialogue = Say("hello")),
				Ev<ConversationStoryEvent>(e => e.conversation = talk),
				Ev<TriggerInspectStoryEvent>(e => e.inspectPopup = popup),
				Ev<HintStoryEvent>(e => e.hint = hint));
		});
		// Each line lasts half a second, so at 0.3 seconds the opening dialogue still holds index
		// 0.
		Run(0.3f);
		Assert.Equal(0, story.currentIndex);
		// Two more seconds are enough for "hello", both conversation lines and the painting line.
		// The chain then waits at index 2 until the popup is closed.
		Run(2f);
		Assert.Equal(new[] { "hello", "shall we", "we shall", "a fine painting" }, said);
		Assert.True(popup.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(2, story.currentIndex);
		// The tap closes the popup, the chain runs the hint, and half a second covers the hint's
		// 0.2-second fade in, so its alpha reaches 1.
		TapAndRun(Vector2.zero, 0.5f);
		Assert.False(popup.GetComponent<SpriteRenderer>().enabled);
		Assert.True(story.finished);
		Assert.Equal(1f, root.transform.GetChild(0).GetComponent<UIWidget>().alpha);
	}

	[Fact]
	public void StoryEvents_CameraMusicSoundSpritesAnimationsMessagesAndSceneChange() {
		StoryEventManager story = null;
		SpriteRenderer lamp = null, vase = null;
		SoundSource clock = null;
		SpriteAnimator door = null;
		Room(() => {
			Camera.main.gameObject.AddComponent<CameraPanner>();
			Camera.main.gameObject.AddComponent<CameraShake>();
			lamp = Thing<SpriteStateHandler>("Lamp", new Vector2(1, 0)).GetComponent<SpriteRenderer>();
			vase = Thing<SpriteStateHandler>("Vase", new Vector2(2, 0)).GetComponent<SpriteRenderer>();
			clock = Thing<SoundSource>("Clock", new Vector2(3, 0));
			clock.clipsToPlay = new[] { AudioClip.Create("tick", 441000, 1, 44100, false) };
			door = Thing<SpriteAnimator>("Door", new Vector2(4, 0));
			// Placed at Bertram's starting spot; its own SpriteStateHandler is keyed "Jump".
			SpriteAnimator jump = Thing<SpriteAnimator>("BertramJump", new Vector2(-4, -2));
			Add<SpriteStateHandler>(jump.gameObject, "Jump");
			Gradient green = new Gradient(), red = new Gradient();
			// A single colour key with no alpha keys gives one flat colour.
			green.SetKeys(new[] { new GradientColorKey(Color.green, 0) }, new GradientAlphaKey[0]);
			red.SetKeys(new[] { new GradientColorKey(Color.red, 0) }, new GradientAlphaKey[0]);
			// Empty clips whose names are the state names the animator assertions check.
			Func<string, AnimationClip> clip = name => new AnimationClip { name = name };
			story = Chain(
				Ev<CameraPanStoryEvent>(e => { e.panTargetPoint = new Vector2(3, 1); e.panTime = 0.5f; }),
				Ev<ShakeCameraStoryEvent>(e => { e.shakeCurve = AnimationCurve.Linear(0, 0.3f, 0.3f, 0); e.endImmediadly = false; }),
				Ev<ChangeMusicMoodStoryEvent>(e => e.moodName = "tense"),
				Ev<PlaySoundStoryEvent>(e => e.source = clock),
				Ev<SetSpriteStateStoryEvent>(e => { e.sprite = lamp.GetComponent<SpriteStateHandler>(); e.enable = false; }),
				Ev<TintAllSpritesStoryEvent>(e => { e.gradient = green; e.duration = 0.2f; }),
				Ev<TintSpritesStoryEvent>(e => { e.spriteRenderers = new[] { vase }; e.gradient = red; e.duration = 0.2f; }),
				Ev<PlayAnimationStoryEvent>(e => { e.spriteToAnimate = door; e.clipToPlay = clip("Swing"); e.duration = 0.5f; e.finishImemdiatly = false; }),
				Ev<SetMultipleSpriteStatesStoryEvent>(e => { e.sprites = new[] { vase.GetComponent<SpriteStateHandler>() }; e.enable = false; }),
				Ev<StopSoundStoryEvent>(e => e.source = clock),
				Ev<StopAnimationStoryEvent>(e => e.animator = door),
				Ev<PlayCharacterAnimationStoryEvent>(e => { e.spriteAnimator = jump; e.clipToPlay = clip("Jump"); e.duration = 0.3f; e.teleportCharacterAfter = true; e.teleportDestination = new Vector2(6, -3); }),
				Ev<SendMessageStoryEvent>(e => { e.reciever = GameObject.Find("Inventory"); e.methodName = "OpenInventory"; }),
				Ev<CameraPanStoryEvent>(e => { e.panTargetPoint = new Vector2(-2, 0); e.panTime = 0; }),
				Ev<HasTokenConditionStoryEvent>(e => e.token = "leave"),
				Ev<EnterSceneStoryEvent>(e => { e.sceneName = "Street"; e.hideIris = true; }));
		});
		GameObject.Find("BertramJump").GetComponent<SpriteAnimator>().Play("Jump", 0.3f, false, 0.3f);   // played to its end before
		SerialisationManager.instance.Save();   // a save before the chain reaches the jump
		// After 0.2 seconds the chain has left the half-second pan for the shake at index 1, and
		// the camera has already moved off x 0.
		Run(0.2f);
		Assert.Equal(1, story.currentIndex);
		Assert.NotEqual(0f, Camera.main.transform.position.x);
		// Steps one frame at a time, at most 120 frames, so the assertions run while the door's
		// half-second Swing, which does not finish at once, is still playing.
		for (int i = 0; i < 120 && story.currentIndex < 7; i++) Run(1f / 60f);
		Assert.Equal(7, story.currentIndex);
		AssertAt(new Vector2(3, 1), Camera.main);
		Assert.Same(MusicController.playingInstance.audio.clip, MusicController.playingInstance.moods[1].clip);
		Assert.True(clock.isPlaying);
		Assert.False(lamp.enabled);
		// Tinting all sprites reaches Bertram's walk sprite too.
		Assert.Equal(Color.green, Get("Bertram").transform.Find("WalkSprite").GetComponent<SpriteRenderer>().color);
		Assert.Equal(Color.red, vase.color);
		// The vase is still on because switching it off is event 8, which has not yet run.
		Assert.True(vase.enabled);
		Assert.True(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Swing"));
		// 0.6 seconds covers the rest of the swing and events 8 to 10, reaching the jump at 11,
		// during which Bertram is hidden.
		Run(0.6f);
		Assert.Equal(11, story.currentIndex);
		Assert.False(vase.enabled || clock.isPlaying || door.GetComponent<Animator>().enabled);
		Assert.False(Get("Bertram").visible);
		// After the 0.3-second jump, Bertram is shown again at the teleport point, the inventory
		// is opened by message, and the instant pan is done. The chain waits for "leave" at index
		// 14.
		Run(0.5f);
		Assert.Equal(14, story.currentIndex);
		AssertAt(new Vector2(-2, 0), Camera.main);
		Assert.True(Get("Bertram").visible);
		AssertAt(new Vector2(6, -3), Get("Bertram"));
		Assert.True(InventoryGUI.instance.Opened);

		// The level has to be registered before the chain reaches the scene change, which here
		// happens on the single step after "leave" is given.
		EngineHost.RegisterLevel("Street", () => new GameObject("Street"));
		TokenManager.instance.AddToken("leave");
		EngineHost.Step();
		Assert.Equal("Street", Application.loadedLevelName);
		// The tense clip keeps playing after the new level is loaded.
		Assert.Same(MusicController.playingInstance.moods[1].clip, MusicController.playingInstance.audio.clip);
	}

	[Fact]
	public void ConditionEvents_HoldTheChain_UntilTheGameDoesTheirThing() {
		StoryEventManager story = null, other = null;
		SpeakInteraction candle = null;
		ProximityTrigger gate = null;
		InventoryButton button = null;
		Room(() => {
			candle = Thing<SpeakInteraction>("Candle", new Vector2(1, -2));
			candle.dialogue = Say("a candle");
			SpeakInteraction book = Thing<SpeakInteraction>("Book", new Vector2(3, -2));
			gate = new GameObject("Gate").AddComponent<ProximityTrigger>();
			GameObject bertram = GameObject.Find("Bertram");
			// The tags let the proximity trigger tell Bertram's foot apart from other colliders.
			bertram.tag = "Bertram";
			GameObject foot = Child(bertram, "Foot");
			foot.tag = "FootCollider";
			foot.layer = gate.gameObject.layer = 9;   // off the tap mask, so taps reach the floor
			foot.transform.position = bertram.transform.position;
			// The foot and the gate use 3D colliders, while taps go through the 2D ones on things
			// and the floor.
			foot.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
			// A tap at (6, -3) walks Bertram onto the gate.
			gate.transform.position = new Vector3(6, -3, 0);
			gate.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			button = new GameObject("Button").AddComponent<InventoryButton>();
			button.inventoryGUI = GameObject.Find("Inventory").GetComponent<InventoryGUI>();
			// A second chain, keyed "Other", which ends after a candle run and the token "other";
			// index 5 of the main chain waits for it.
			other = Add<StoryEventManager>(new GameObject("Other"), "Other");
			other.events.Add(Ev<InteractionConditionStoryEvent>(e => e.interaction = candle));
			other.events.Add(Ev<HasTokenConditionStoryEvent>(e => e.token = "other"));
			story = Chain(
				Ev<EitherInteractionsHasRunConditionStoryEvent>(e => e.interactions = new Interaction[] { book, candle }),
				Ev<InventoryInteractionConditionStoryEvent>(e => e.interactionType = InventoryInteractionConditionStoryEvent.InteractionType.Open),
				Ev<InventoryInteractionConditionStoryEvent>(e => e.interactionType = InventoryInteractionConditionStoryEvent.InteractionType.Close),
				Ev<InventorySelectItemConditionEvent>(),
				Ev<ProximityConditionStoryEvent>(e => e.proximityInteraction = gate),
				Ev<StoryChainEndedConditionStoryEvent>(e => e.storyChain = other),
				Ev<GiveTokenStoryEvent>(e => e.token = "done"));
		});
		// Set up after the room and before the Key is added, so the Key gets a slot in the bar.
		// Deed 3 finds a GUI object named "Key" to click.
		GameObject prefab = EngineHost.CreatePrefab("Slot");
		prefab.AddComponent<UI2DSprite>();
		prefab.AddComponent<TweenScale>();
		InventoryGUIItem slot = prefab.AddComponent<InventoryGUIItem>();
		slot.selectScaleCurve = slot.deselectScaleCurve = AnimationCurve.Linear(0, 1, 0.1f, 1);
		InventoryGUI.instance.guiItemPrefab = slot;
		// items[0] is the Key, from the database order set in Room.
		InventoryManager.instance.database.items[0].sprite = Resources.Load<Sprite>("key");
		InventoryManager.instance.AddItemByName("Key", false);
		// Each wait holds the chain until the game does its deed, then the chain moves on.
		Action[] deeds = {
			() => Tap(new Vector2(1, -2)),
			() => button.OnDrag(Vector2.right),
			() => button.OnDrag(Vector2.left),
			() => { Tap(new Vector2(1, -2)); GameObject.Find("Key").SendMessage("OnClick"); },   // a stray second candle run leaves "other" waiting
			() => Tap(new Vector2(6, -3)),
			() => TokenManager.instance.AddToken("other"),
		};
		// Each check confirms that the deed with the same index had its effect before the index
		// assertion.
		Func<bool>[] done = {
			() => candle.hasActivated,
			() => InventoryGUI.instance.Opened,
			() => !InventoryGUI.instance.Opened,
			() => InventoryManager.instance.IsItemSelected("Key"),
			() => gate.Triggered,
			() => other.finished,
		};
		// Half a second first shows the chain waiting on step i. Four seconds after the deed leave
		// time for walks and dialogue to finish.
		for (int i = 0; i < deeds.Length; i++) {
			Run(0.5f);
			Assert.Equal(i, story.currentIndex);
			deeds[i]();
			Run(4f);
			Assert.True(done[i]());
			Assert.Equal(i + 1, story.currentIndex);
		}
		Assert.True(story.finished && TokenManager.instance.HasToken("done"));
		// The candle is tapped in deeds 0 and 3, so its line appears twice.
		Assert.Equal(new[] { "a candle", "a candle" }, said);
	}

	[Fact]
	public void OneShotEvents_MakeUnclickable_StopToIdle_AndSetAPassiveTalkMood() {
		StoryEventManager story = null;
		SpeakInteraction chair = null;
		Room(() => {
			MakeCharacter("Gavin", new Vector2(4, -3), null);
			chair = Thing<SpeakInteraction>("Chair", new Vector2(3, -2));
			chair.dialogue = Say("a chair");
			story = Chain(
				Ev<HasTokenConditionStoryEvent>(e => e.token = "stop"),
				Ev<SetCharacterToIdleStoryEvent>(e => e.characterName = "Bertram"),
				Ev<InteractionClickStateStoryEvent>(e => { e.interaction = chair; e.clickable = false; }),
				Ev<SetCharacterToPassiveTalkState>(e => e.mood = DialogueMood.Happy));
		});
		Character bertram = Get("Bertram"), gavin = Get("Gavin");
		Transform walk = bertram.transform.Find("WalkSprite"), talk = gavin.transform.Find("TalkSprite");
		// Bertram starts walking right from x -4. Half a second later he is still on the way, and
		// Gavin's talk sprite is inactive.
		TapAndRun(new Vector2(6, -2), 0.5f);
		Assert.NotNull(walk.GetComponent<Animator>());
		Assert.False(talk.gameObject.activeSelf);
		TokenManager.instance.AddToken("stop");
		// One step is enough for all three one-shot events to run once "stop" is given.
		EngineHost.Step();
		Assert.True(story.finished);
		Vector2 stoppedAt = bertram.transform.GetPosition2D();
		Run(1f);
		AssertAt(stoppedAt, bertram);
		// x below 0 shows Bertram stopped partway to the tapped point at x 6.
		Assert.True(stoppedAt.x < 0);
		Assert.Null(walk.GetComponent<Animator>());
		Assert.False(chair.clickable || chair.GetComponent<Collider2D>().enabled);
		Assert.True(talk.gameObject.activeSelf && !gavin.transform.Find("WalkSprite").gameObject.activeSelf);
		// The state name joins the passive mood and Gavin's heading.
		Assert.True(talk.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PassiveHappy_E"));
		// With the chair no longer clickable, the tap starts nothing and no line is recorded.
		TapAndRun(new Vector2(3, -2), 3f);
		Assert.False(chair.hasActivated);
		Assert.Empty(said);
	}

	// ---- Interactions on tap ----

	[Fact]
	public void Tap_WalksToTheInteraction_ThenSpeaksTheFirstLine_AndLaterTheOther() {
		DetectClickInteraction clock = null;
		Room(() => {
			clock = Thing<DetectClickInteraction>("Clock", new Vector2(3, -2));
			clock.walkToBeforeInteracting = true;
			// The offset makes the walk target (2, -2), one unit left of the clock.
			clock.pointToWalkToOffset = new Vector2(-1, 0);
			clock.firstInteractionDialogue = Say("what a clock");
			clock.subsequentInteractionDialogue = Say("still ticking");
		});
		// Three seconds cover the six-unit walk from x -4 and the first line.
		TapAndRun(new Vector2(3, -2), 3f);
		AssertAt(new Vector2(2, -2), Get("Bertram"));
		Assert.True(clock.hasActivated);
		// Bertram is already there, so one second is enough for the second line.
		TapAndRun(new Vector2(3, -2));
		Assert.Equal(new[] { "what a clock", "still ticking" }, said);
	}

	[Fact]
	public void WalkToPoint_DoesItsThingOnTap() {
		WalkToPointInteraction stairs = null, landing = null;
		Room(() => {
			stairs = Thing<WalkToPointInteraction>("Stairs", new Vector2(0, -1));
			// Bertram walks to (0, -3), two units below the stairs.
			stairs.pointToWalkToOffset = new Vector2(0, -2);
			stairs.disableOnReachedDestination = true;
			landing = Thing<WalkToPointInteraction>("Landing", new Vector2(5, -1));
			landing.clickable = false;
			stairs.walkInteractionToActivate = landing;
		});
		// A tap on the unclickable landing does nothing; its collider is already off when it is
		// not clickable.
		Tap(new Vector2(5, -1));
		Assert.False(landing.GetComponent<Collider2D>().enabled);
		TapAndRun(new Vector2(0, -1), 0.5f);
		// Input stays off while Bertram walks to the stairs' point.
		Assert.True(TouchManager.instance.InputDisabled);
		Run(1.5f);
		AssertAt(new Vector2(0, -3), Get("Bertram"));
		Assert.False(TouchManager.instance.InputDisabled);
		Assert.False(stairs.clickable);
		// Reaching the point switches the stairs off and makes the landing clickable, with its
		// collider back on.
		Assert.True(landing.clickable && landing.GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void Inspect_ShowsItsSlidesOneTapAtATime_ThenLaterTapsGetTheDenialLine() {
		InspectInteraction letter = null;
		InspectPopup popup = null;
		Sprite front = Resources.Load<Sprite>("front"), back = Resources.Load<Sprite>("back");
		Action room = () => Room(() => {
			MakeCharacter("Subtitles", Vector2.zero, null);
			popup = Thing<InspectPopup>("LetterPopup", new Vector2(0, 0));
			// Depth -5 puts the popup in front of the letter and the floor, so taps at the origin
			// land on it.
			popup.transform.position = new Vector3(0, 0, -5);
			popup.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
			// The first slide has subtitles, which are shown instead of the dialogue while the
			// language is German.
			popup.objects.Add(new InspectPopup.InspectObject { sprite = front, dialogue = Say("dear Bertram"), subtitles = Say("lieber"), useSubtitles = true });
			popup.objects.Add(new InspectPopup.InspectObject { sprite = back, dialogue = Say("yours, G") });
			letter = Thing<InspectInteraction>("Letter", new Vector2(3, -2));
			letter.inspectPopup = popup;
			letter.subsequentClickDenialDialogue = Say("read it already");
		});
		// Saved on the subtitled first slide in another language, the popup comes back on it.
		Localization.instance.currentLanguage = "German";
		room();
		// The German run records "lieber", and said keeps it through the restart.
		TapAndRun(new Vector2(3, -2), 0.3f);
		EngineHost.Quit();
		EngineHost.Reset();
		Localization.instance.currentLanguage = "English";
		room();
		// Counts the letter's done event. Opening the popup directly later must not raise it, so
		// the count stays at 1.
		int done = 0;
		letter.onDoneEvent += () => done++;
		// Rebuilt in English, the popup is back on the first slide and now says "dear Bertram".
		Run(1f);
		Assert.Same(front, popup.GetComponent<SpriteRenderer>().sprite);
		TapAndRun(Vector2.zero);
		Assert.Same(back, popup.GetComponent<SpriteRenderer>().sprite);
		// The letter counts as done only once the last slide is closed.
		Assert.False(letter.hasActivated);
		TapAndRun(Vector2.zero);
		Assert.False(popup.GetComponent<SpriteRenderer>().enabled);
		Assert.True(letter.hasActivated);
		// A later tap on the letter gives only the denial line.
		TapAndRun(new Vector2(3, -2));
		Assert.Equal(new[] { "lieber", "dear Bertram", "yours, G", "read it already" }, said);
		// Opening the popup directly shows its slides again, and two taps close it.
		popup.Activate();
		Run(1f);
		TapAndRun(Vector2.zero);
		TapAndRun(Vector2.zero);
		Assert.False(popup.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(1, done);
	}

	[Fact]
	public void UseItem_FirstAndLaterLines_AWrongItemSaysItsLineOnce_TheRightOneIsUsedUpAndGivesTheResult() {
		UseItemInteraction door = null;
		Room(() => {
			door = Thing<UseItemInteraction>("Door", new Vector2(3, -2));
			door.interactDialogue = Say("locked");
			door.furtherInteractDialogue = Say("still locked");
			door.correctItemDialogue = Say("unlocked");
			door.dialogueAfterActivated = Say("open now");
			door.correctItemKey = "Key";
			door.wrongItemDialogueMappings.Add(new KeyDialogueMapping { key = "Coin", dialogue = Say("no coin slot") });
			door.gameObject.AddComponent<GiveItemInteractionresult>().itemKey = "Letter";
		});
		TapAndRun(new Vector2(3, -2));
		// The first tap gives interactDialogue and each later one furtherInteractDialogue.
		TapAndRun(new Vector2(3, -2));
		InventoryManager.instance.AddItemByName("Key", true);
		InventoryManager.instance.AddItemByName("Coin", true);
		InventoryManager.instance.SelectItem("Coin");
		// The wrong item must start exactly one dialogue run, its mapped line, and leave the item
		// deselected and still owned.
		int before = linesStarted;
		TapAndRun(new Vector2(3, -2));
		Assert.Equal(1, linesStarted - before);
		Assert.Null(InventoryManager.instance.selectedItem);
		Assert.True(InventoryManager.instance.IsItemOwnedByName("Coin") && !door.hasActivated);
		InventoryManager.instance.SelectItem("Key");
		// The right item activates the door and is used up, since the Key is a use-once item. The
		// door's GiveItemInteractionresult then gives the Letter.
		TapAndRun(new Vector2(3, -2));
		Assert.True(door.hasActivated);
		Assert.False(InventoryManager.instance.IsItemOwnedByName("Key"));
		Assert.True(InventoryManager.instance.IsItemOwnedByName("Letter"));
		// After activation, taps give dialogueAfterActivated.
		TapAndRun(new Vector2(3, -2));
		Assert.Equal(new[] { "locked", "still locked", "no coin slot", "unlocked", "open now" }, said);
	}

	[Fact]
	public void Modular_ClickAndWrongItemListenersRun_AndTheRightItemCompletesItsStory() {
		ModularInteraction box = null;
		StoryEventManager story = null;
		Room(() => {
			box = Thing<ModularInteraction>("Box", new Vector2(3, -2));
			box.correctItemName = "Key";
			box.gameObject.AddComponent<OnClickRunDialogue>().dialogue = Say("a box");
			OnClickContinueStoryChain click = box.gameObject.AddComponent<OnClickContinueStoryChain>();
			OnWrongItemRunDialogue wrong = box.gameObject.AddComponent<OnWrongItemRunDialogue>();
			wrong.mappings = new List<OnWrongItemRunDialogue.Mapping> { new OnWrongItemRunDialogue.Mapping { itemName = "Coin", dialogue = Say("coins don't fit") } };
			wrong.removeItemFromInventory = true;
			story = Chain(
				Ev<OnModularClickConditionStoryEvent>(e => e.clickListener = click),
				Ev<InteractionConditionStoryEvent>(e => e.interaction = box),
				Ev<GiveTokenStoryEvent>(e => e.token = "opened"));
		});
		// A plain tap runs the click dialogue and moves the chain past the click listener at index
		// 0.
		TapAndRun(new Vector2(3, -2));
		Assert.Equal(1, story.currentIndex);
		InventoryManager.instance.AddItemByName("Coin", true);
		InventoryManager.instance.SelectItem("Coin");
		// With removeItemFromInventory set, the wrong Coin is taken away after its line.
		TapAndRun(new Vector2(3, -2));
		Assert.False(InventoryManager.instance.IsItemOwnedByName("Coin"));
		InventoryManager.instance.AddItemByName("Key", true);
		InventoryManager.instance.SelectItem("Key");
		TapAndRun(new Vector2(3, -2));
		// Only the plain tap said "a box"; taps made with an item selected add no such line.
		Assert.Equal(new[] { "a box", "coins don't fit" }, said);
		Assert.True(box.hasActivated);
		Assert.True(TokenManager.instance.HasToken("opened"));
	}

	[Fact]
	public void FailingConditions_SayTheirLineAndBlock_UntilTheyHold() {
		SpeakInteraction candle = null, book = null, drawer = null;
		Room(() => {
			candle = Thing<SpeakInteraction>("Candle", new Vector2(1, -2));
			candle.dialogue = Say("nice candle");
			HasTokenCondition lit = candle.gameObject.AddComponent<HasTokenCondition>();
			lit.token = "light";
			lit.dialogueOnFailure = Say("too dark");
			candle.conditions = new InteractionCondition[] { lit };
			book = Thing<SpeakInteraction>("Book", new Vector2(3, -2));
			book.dialogue = Say("a book");
			OtherInteractionHasRunCondition after = book.gameObject.AddComponent<OtherInteractionHasRunCondition>();
			after.otherInteraction = candle;
			after.dialogueOnFailure = Say("candle first");
			book.conditions = new InteractionCondition[] { after };
			drawer = Thing<SpeakInteraction>("Drawer", new Vector2(5, -2));
			drawer.dialogue = Say("a drawer");
			drawer.conditions = new InteractionCondition[] { drawer.gameObject.AddComponent<UseClickInteractionCondition>() };
		});
		// Without "light" the candle says its failure line, and the book, whose candle has not
		// run, says its own.
		TapAndRun(new Vector2(1, -2));
		TapAndRun(new Vector2(3, -2));
		Assert.False(candle.hasActivated || book.hasActivated);
		TokenManager.instance.AddToken("light");
		TapAndRun(new Vector2(1, -2));
		TapAndRun(new Vector2(3, -2));
		// The drawer's first tap neither activates it nor adds a line; the second tap does
		// activate it.
		TapAndRun(new Vector2(5, -2));
		Assert.False(drawer.hasActivated);
		TapAndRun(new Vector2(5, -2));
		Assert.True(candle.hasActivated && book.hasActivated && drawer.hasActivated);
		Assert.Equal(new[] { "too dark", "candle first", "nice candle", "a book", "a drawer" }, said);
	}

	[Fact]
	public void TappingGavin_SelectsHim_ADeselectOnAnInteractionSaysNo_WalkingAwayDoesNot() {
		SpeakInteraction chair = null;
		ModularInteraction box = null;
		Room(() => {
			Character gavin = MakeCharacter("Gavin", new Vector2(-2, -2), null);
			// Depth -1 and a 2D collider make Gavin tappable in front of the floor.
			gavin.transform.position = new Vector3(-2, -2, -1);
			gavin.gameObject.AddComponent<BoxCollider2D>();
			SelectGavinInteraction select = Add<SelectGavinInteraction>(gavin.gameObject, "SelectGavin");
			CharacterDialogueContainer lines = gavin.gameObject.AddComponent<CharacterDialogueContainer>();
			lines.categories.Add(new CharacterDialogueContainer.Category { name = "SelectResponses", dialogues = { Say("at your service") } });
			lines.categories.Add(new CharacterDialogueContainer.Category { name = "DenyResponses", dialogues = { Say("as you wish") } });
			select.dialogueContainer = lines;
			chair = Thing<SpeakInteraction>("Chair", new Vector2(3, -2));
			chair.dialogue = Say("a chair");
			box = Thing<ModularInteraction>("Box", new Vector2(5, -2));
			box.correctItemName = "Key";
		});
		TapAndRun(new Vector2(-2, -2));
		// Tapping Gavin selects him as the "Gavin" item. He turns west, toward Bertram at x -4.
		Assert.True(InventoryManager.instance.IsItemSelected("Gavin"));
		Assert.Equal((int)CharacterHeading.Heading.W, Get("Gavin").characterHeading.heading);
		// A tap on an interaction while Gavin is selected deselects him with a deny line, and the
		// chair does not run.
		TapAndRun(new Vector2(3, -2));
		Assert.Null(InventoryManager.instance.selectedItem);
		Assert.False(chair.hasActivated);
		TapAndRun(new Vector2(-2, -2));
		// A tap on bare floor deselects him without a deny line.
		TapAndRun(new Vector2(0, -3.5f));
		Assert.Null(InventoryManager.instance.selectedItem);
		// The right item on a modular interaction leaves Gavin's next deny line be.
		InventoryManager.instance.AddItemByName("Key", true);
		InventoryManager.instance.SelectItem("Key");
		TapAndRun(new Vector2(5, -2));
		Assert.True(box.hasActivated);
		TapAndRun(new Vector2(-2, -2));
		TapAndRun(new Vector2(3, -2));
		Assert.Equal(new[] { "at your service", "as you wish", "at your service", "at your service", "as you wish" }, said);
	}

	// ---- Debug tools ----

	[Fact]
	public void DebugTools_LevelListBy2FingerHoldOrD_SpeedKeys_AndScreenshots() {
		Room();
		EngineHost.RegisterLevel("DodoRoom", () => new GameObject("Dodo"));
		Assert.False(EngineHost.ClickButton("DodoRoom"));
		EngineHost.SetTouchCount(2);
		Run(1.2f);
		EngineHost.SetTouchCount(0);
		EngineHost.PressKey(KeyCode.D);
		Assert.False(EngineHost.ClickButton("DodoRoom"));
		foreach (var key in new[] { KeyCode.Alpha9, KeyCode.Alpha2 }) {
			EngineHost.PressKey(key);
			EngineHost.Step();
		}
		Assert.Equal(0.5f, Time.timeScale);
		EngineHost.PressKey(KeyCode.P);
		EngineHost.Step();
		EngineHost.PressKey(KeyCode.K);
		EngineHost.Step();
		Assert.Equal(2, EngineHost.screenshots.Count);
		Assert.StartsWith("Bertram-Screenshot-2x", EngineHost.screenshots[0]);
		Assert.StartsWith("Bertram-Screenshot-", EngineHost.screenshots[1]);
		EngineHost.screenshots.ForEach(File.Delete);
		EngineHost.SetTouchCount(2);
		Run(2.2f);
		Assert.True(EngineHost.ClickButton("DodoRoom"));
		EngineHost.Step();
		Assert.Equal("DodoRoom", Application.loadedLevelName);
	}
}

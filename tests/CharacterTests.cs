using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CharacterTests {
	// An L-shaped nav polygon: a lower arm to the right, an upper arm to the left, the inner corner cut.
	static readonly Vector2[] floorL = { new Vector2(0, 0), new Vector2(12, 0), new Vector2(12, 4), new Vector2(5, 4), new Vector2(4, 5), new Vector2(4, 10), new Vector2(0, 10) };

	/// <summary>
	/// Runs before every test, since xUnit creates a new instance each time; clearing PlayerPrefs
	/// matters because one test stores a save string that the others must not load.
	/// </summary>
	public CharacterTests() {
		EngineHost.Reset();
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// A straight curve over times 0 to 0.2: Fade(1, 0) falls from 1 to 0, and Fade(1, 1) stays at
	/// 1.
	/// </summary>
	static AnimationCurve Fade(float from, float to) { return AnimationCurve.Linear(0, from, 0.2f, to); }

	/// <summary>
	/// The object is parented first and then placed, so at is always a world position even when a
	/// parent is given.
	/// </summary>
	static GameObject Go(string name, Vector3 at = default, Transform parent = null, string tag = "Untagged") {
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.parent = parent;
		go.transform.position = at;
		return go;
	}

	/// <summary>
	/// The character scripts go on the root. The visuals go on a child named WalkSprite, which
	/// Sprite() later finds by name. The foot child carries the FootCollider tag, layer 9 and a 0.2
	/// box. The floor graph goes to the mover.
	/// </summary>
	static Character Person(string name, Vector2 at, GraphProvider floor) {
		GameObject go = Go(name, at);
		GameObject sprite = Go("WalkSprite", at, go.transform);
		sprite.AddComponent<SpriteRenderer>();
		sprite.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
		GameObject foot = Go("Foot", at, go.transform, "FootCollider");
		foot.layer = 9;
		foot.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
		Character character = go.AddComponent<Character>();
		go.AddComponent<CharacterStateMachine>();
		go.AddComponent<CharacterHeading>();
		go.AddComponent<CharacterMover>().navGraph = floor;
		go.AddComponent<CharacterPerspectiveHandler>();
		go.AddComponent<WalkStateAnimator>();
		return character;
	}

	// Cameras, managers, a tappable wall behind an L-shaped floor, and Bertram.
	static void Room(Action extra = null) {
		EngineHost.BuildScene(() => {
			// Orthographic size 6 is half the view height, so from (6, 5) the camera sees y from
			// -1 to 11, which covers the whole 0–10 floor; Screen() projects world points through
			// this camera.
			Camera camera = Go("Main Camera", new Vector3(6, 5, -10), null, "MainCamera").AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 6;
			GameObject ui = Go("UI Camera", tag: "UICamera");
			ui.AddComponent<Camera>();
			GameObject label = Go("Dialogue", tag: "Dialogue");
			label.AddComponent<UILabel>();
			label.AddComponent<UILocalize>();
			GameObject m = Go("Managers");
			m.AddComponent<SerialisationManager>();
			// Mask 1 is the bit for layer 0 alone; the floor is on layer 8 and Bertram's foot on
			// 9, while the Wall's layer is never set.
			m.AddComponent<TouchManager>().mask = 1;
			m.AddComponent<CharacterManager>().StandardInteractiveCharacter = "Bertram";
			m.AddComponent<InventoryManager>().database = ScriptableObject.CreateInstance<InventoryDatabase>();
			m.AddComponent<DialogueManager>().audioContainers = new List<DialogueAudioMappingContainer>();
			m.AddComponent<ConversationTimelineManager>();
			HighlightManager highlights = m.AddComponent<HighlightManager>();
			GameObject prefab = EngineHost.CreatePrefab("Highlight");
			prefab.AddComponent<SpriteRenderer>();
			highlights.walkHighlightPrefab = prefab.AddComponent<TouchPromptCircle>();
			highlights.standardHighlightCategoryName = "Standard";
			highlights.highlightCategories.Add(new HighlightManager.HighlightCategory { interactionTypeName = "Standard", highlightPrefab = highlights.walkHighlightPrefab });
			// The walk and click highlights share one animation: the scale stays 1 and the alpha
			// drops to 0.
			highlights.walkAnimation = highlights.clickAnimation = new HighlightManager.HighlightAnimation { scaleCurve = Fade(1, 1), alphaCurve = Fade(1, 0) };
			GameObject bar = Go("Inventory");
			InventoryGUI gui = bar.AddComponent<InventoryGUI>();
			gui.anchor = bar.AddComponent<UIAnchor>();
			gui.uiCamera = ui.AddComponent<UICamera>();
			gui.hoverHighlight = Go("Hover", default, bar.transform).AddComponent<UI2DSprite>();
			Go("InventorySlide", default, bar.transform).AddComponent<TweenPosition>();
			// Find works here only because InventorySlide was made a child of the bar on the line
			// before.
			Go("ItemGrid", default, bar.transform.Find("InventorySlide")).AddComponent<UIGrid>();
			// The 40 by 40 box centred on (6, 5) spans x -14 to 26 and y -15 to 25, well past the
			// floor's 12 by 10, so any tap on screen lands on this wall.
			Go("Wall", new Vector2(6, 5)).AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
			GameObject.Find("Wall").AddComponent<TouchWall>();
			GameObject floor = Go("Floor");
			floor.layer = 8;
			floor.AddComponent<PolygonCollider2D>().points = floorL;
			GraphProvider graph = floor.AddComponent<PolygonGraphContainer>();
			// Bertram starts in the lower arm at (8, 1).
			Person("Bertram", new Vector2(8, 1), graph);
			if (extra != null) extra();
		});
		// One frame runs after the build, before any test acts on the scene.
		EngineHost.Step();
	}

	/// <summary>
	/// Projects a point on the z = 0 plane through the main camera; Tap sends that screen point to
	/// the host as a touch.
	/// </summary>
	static Vector2 Screen(Vector2 world) { return Camera.main.WorldToScreenPoint(new Vector3(world.x, world.y, 0)); }
	static void Tap(Vector2 world) { EngineHost.Tap(Screen(world)); }
	static Character Get(string name) { return CharacterManager.instance.GetCharacter(name); }
	static Transform Sprite(Character c) { return c.transform.Find("WalkSprite"); }

	static void AssertNear(Vector2 expected, Vector2 actual, float within = 0.05f) {
		Assert.True((expected - actual).magnitude < within, "expected " + expected + " got " + actual);
	}

	/// <summary>
	/// Finds the highlight circle placed within 0.01 of the point and gives its renderer, or null
	/// when none is there.
	/// </summary>
	static SpriteRenderer HighlightAt(Vector2 at) {
		foreach (TouchPromptCircle circle in UnityEngine.Object.FindObjectsOfType<TouchPromptCircle>())
			if ((circle.transform.GetPosition2D() - at).magnitude < 0.01f) return circle.GetSpriteRenderer();
		return null;
	}

	[Fact]
	public void TapOnFloorWalksAroundTheCorner() {
		Room();
		Character bertram = Get("Bertram");
		// (2, 8) is in the upper arm, so the walk from (8, 1) has to pass the cut corner.
		Tap(new Vector2(2, 8));
		Assert.True(HighlightAt(new Vector2(2, 8)).enabled);
		EngineHost.Run(0.5f);
		// After 0.5 seconds he is heading up and to the left.
		Assert.True(Sprite(bertram).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Walk_NW"));
		for (int frame = 0; frame < 300; frame++) {
			EngineHost.Step();
			Vector2 p = bertram.transform.GetPosition2D();
			// The only part of the floor's bounding box that is missing is the block past the cut:
			// x > 4, y > 4 and x + y > 9, the line through (5, 4) and (4, 5). The 0.01 margins
			// allow for rounding. A position in that block means he left the floor.
			Assert.False(p.x > 4.01f && p.y > 4.01f && p.x + p.y > 9.01f, "left the floor at " + p);
		}
		// On arrival the test expects him stopped and the sprite's Animator gone. He should still
		// face NW, with the sprite mirrored by an x scale of -1, and the tap highlight hidden.
		AssertNear(new Vector2(2, 8), bertram.transform.GetPosition2D());
		Assert.False(bertram.mover.isMoving);
		Assert.Null(Sprite(bertram).GetComponent<Animator>());
		Assert.Equal((int)CharacterHeading.Heading.NW, bertram.characterHeading.heading);
		Assert.Equal(-1f, Sprite(bertram).localScale.x);
		Assert.False(HighlightAt(new Vector2(2, 8)).enabled);

		// A tap off the nav polygon walks to its nearest edge, just inside.
		Tap(new Vector2(9, 8));
		EngineHost.Run(4f);
		AssertNear(new Vector2(9, 3.9f), bertram.transform.GetPosition2D());

		// Nodes with no way between them give no path.
		Assert.Empty(new GraphPathfinder(new List<Node> { new Node(Vector2.zero), new Node(Vector2.one) }).GetPath(Vector2.zero, Vector2.one));
		// The teleport's done starts a walk that may not be interrupted; that walk stays current.
		new SequentialCharacterAction(bertram, new List<CharacterAction> { new TeleportCharacterAction(bertram, new Vector2(1, 1)), new WalkToPointCharacterAction(bertram, new Vector2(2, 8), false) });
		Assert.False(bertram.stateMachine.RunAction(new TeleportCharacterAction(bertram, Vector2.zero)));
	}

	[Fact]
	public void ScaleZoneDepthHideTokensAndADiagonalWalk() {
		Room(() => {
			GameObject zone = Go("Zone");
			zone.layer = 14;
			BoxCollider box = zone.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(6, 5, 0);
			// The zone sits at the origin, so the box covers x -4 to 16, y -5 to 15 and z -100 to
			// 100, which takes in the whole floor.
			box.size = new Vector3(20, 20, 200);
			CharacterScaleZone scaleZone = zone.AddComponent<CharacterScaleZone>();
			scaleZone.farPoint = new Vector2(0, 8);
			scaleZone.farScale = 0.5f;
			scaleZone.verticalSpeedModifier = 0.5f;
		});
		Character bertram = Get("Bertram");
		EngineHost.Step();
		// The expected values fit a scale that falls in a straight line from 1 at y = 0 to
		// farScale 0.5 at farPoint's y = 8. At y = 1 that gives 1 − 0.5·1/8 = 0.9375, and at y = 3
		// it gives 1 − 0.5·3/8 = 0.8125. The z value follows y in both places.
		Assert.Equal(0.9375f, bertram.transform.localScale.x, 3);
		Assert.Equal(1f, bertram.transform.position.z, 3);
		Tap(new Vector2(8, 3));
		EngineHost.Run(0.5f);
		// Halfway through the 2-unit climb from (8, 1), this range checks how far he has moved
		// upward under the zone's vertical speed modifier.
		Assert.InRange(bertram.transform.position.y, 1.6f, 2.0f);
		EngineHost.Run(1.5f);
		Assert.Equal(0.8125f, bertram.transform.localScale.x, 3);
		Assert.Equal(3f, bertram.transform.position.z, 3);

		TokenCounter.Token hide = bertram.AddHideToken();
		EngineHost.Step();
		Assert.False(bertram.RuntimeVisible);
		// While a hide token is held, the test expects him hidden and pushed far back in z.
		Assert.True(bertram.transform.position.z > 900);
		bertram.RemoveHideToken(hide);
		EngineHost.Step();
		// Removing the token is expected to restore his exact x and y and the depth of 3 that the
		// zone gives at y = 3.
		AssertNear(new Vector2(8, 3), bertram.transform.GetPosition2D(), 0.0001f);
		Assert.Equal(3f, bertram.transform.position.z, 3);

		// In the zone a diagonal walk keeps to its straight line and ends facing along it.
		Tap(new Vector2(6, 1.5f));
		for (int frame = 0; frame < 120; frame++) {
			EngineHost.Step();
			Vector2 p = bertram.transform.GetPosition2D() - new Vector2(8, 3);
			// The walk from (8, 3) to (6, 1.5) moves by (-2, -1.5), a multiple of (0.8, 0.6). A
			// point p on that line gives p.x·0.6 − p.y·0.8 = 0; at the end point, (-2)·0.6 −
			// (-1.5)·0.8 = −1.2 + 1.2 = 0.
			Assert.True(Math.Abs(p.x * 0.6f - p.y * 0.8f) < 0.02f, "off the line at " + p);
		}
		AssertNear(new Vector2(6, 1.5f), bertram.transform.GetPosition2D());
		Assert.Equal((int)CharacterHeading.Heading.SW, bertram.characterHeading.heading);
	}

	[Fact]
	public void HideTokensAndSetActiveKeepTheirPlaceAndASavedScaleComesBack() {
		// The key "Scale" that starts the stored string matches the serialisationGuid set on
		// Bertram below, and the test expects the 0.5 in the string to come back as his scale. The
		// guid is set inside the build callback, so it is in place before the first frame.
		PlayerPrefs.SetString("saveGameDefault", "Scale|0.5#1");
		Room(() => GameObject.Find("Bertram").GetComponent<CharacterPerspectiveHandler>().serialisationGuid = "Scale");
		Character bertram = Get("Bertram");
		Assert.Equal(0.5f, bertram.transform.localScale.x);
		bertram.SetActive(false);
		bertram.RemoveHideToken(bertram.AddHideToken());
		bertram.SetActive(true);
		// Deactivating, a token added and removed, then reactivating leaves him at (8, 1); z is 1,
		// which matches y as in the zone test.
		Assert.Equal(new Vector3(8, 1, 1), bertram.transform.position);
		TokenCounter.Token first = bertram.AddHideToken();
		bertram.AddHideToken();
		bertram.RemoveHideToken(first);
		// Removing the same token a second time must not count against the other token still held,
		// so he stays hidden.
		bertram.RemoveHideToken(first);
		Assert.False(bertram.RuntimeVisible);
		Assert.True(bertram.transform.position.z > 900);
	}

	[Fact]
	public void CircularSwipeCountsCounterclockwiseAcrossTheWheelsWrap() {
		SwipeListener listener = null;
		Room(() => {
			// The 8 by 8 box around (6, 5) holds every point of the radius-3 circle the pointer
			// traces below.
			GameObject knob = Go("Knob", new Vector3(6, 5, -1));
			knob.AddComponent<BoxCollider2D>().size = new Vector2(8, 8);
			listener = knob.AddComponent<SwipeListener>();
		});
		// Around the knob from SW through S, SE, E, NE to N: five counterclockwise ticks.
		float[] degrees = { 225, 270, 315, 0, 45, 90 };
		// Each frame moves the pointer to the next 45° point on the circle. The button goes down
		// on the first frame and stays down until the release after the loop.
		for (int i = 0; i < degrees.Length; i++) {
			double a = degrees[i] * Math.PI / 180;
			EngineHost.SetMousePosition(Screen(new Vector2(6 + 3 * (float)Math.Cos(a), 5 + 3 * (float)Math.Sin(a))));
			if (i == 0) EngineHost.SetMouseButton(0, true);
			EngineHost.Step();
		}
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
		// The six points together are expected to raise exactly one counterclockwise swipe.
		Assert.Equal(new[] { OnCircularSwipeData.SwipeDirection.counterClockwise }, listener.swipes);
	}

	public class SwipeListener : MonoBehaviour {
		public List<OnCircularSwipeData.SwipeDirection> swipes = new List<OnCircularSwipeData.SwipeDirection>();
		/// <summary>
		/// Records every direction handed to it, in order.
		/// </summary>
		public void OnCircularSwipe(OnCircularSwipeData data) { swipes.Add(data.direction); }
	}

	[Fact]
	public void RandomCameraShakeShakesThenRests() {
		Transform lantern = null;
		EngineHost.BuildScene(() => {
			lantern = Go("Lantern", new Vector2(10, 10)).transform;
			RandomCameraShake random = lantern.gameObject.AddComponent<RandomCameraShake>();
			random.shaker = lantern.gameObject.AddComponent<CameraShake>();
			// With every time set to 0.4, the lantern should be shaking at 0.2 s and at rest by
			// 0.5 s.
			random.minTime = random.maxTime = random.minTimeNoShake = random.maxTimeNoShake = 0.4f;
		});
		EngineHost.Run(0.2f);
		Vector2 shaken = lantern.GetPosition2D() - new Vector2(10, 10);
		// At 0.2 s the lantern should be off its spot, but by no more than 0.2 on either axis.
		Assert.True(shaken.magnitude > 0 && Math.Abs(shaken.x) <= 0.2f && Math.Abs(shaken.y) <= 0.2f, "lantern at " + lantern.position);
		EngineHost.Run(0.3f);
		AssertNear(new Vector2(10, 10), lantern.GetPosition2D(), 0.0001f);
	}

	[Fact]
	public void ScreenEffectsFadeScaleFlipAndFill() {
		UIPanel panel = null;
		Transform vignette = null, pivot = null;
		SpriteProgressBar bar = null;
		List<Transform> flipped = new List<Transform>();
		EngineHost.BuildScene(() => {
			panel = Go("Panel").AddComponent<UIPanel>();
			RandomGUIOpacity opacity = panel.gameObject.AddComponent<RandomGUIOpacity>();
			opacity.panel = panel;
			opacity.minOpacity = 0.5f;
			opacity.maxOpacity = 0.6f;
			opacity.minTime = opacity.maxTime = 1f;
			vignette = Go("Vignette").transform;
			vignette.localScale = new Vector3(2, 2, 1);
			vignette.gameObject.AddComponent<VignetteScaling>();
			for (int i = 0; i < 40; i++) {
				Transform leaf = Go("Leaf").transform;
				leaf.gameObject.AddComponent<RandomXDirection>();
				flipped.Add(leaf);
			}
			bar = Go("Bar").AddComponent<SpriteProgressBar>();
			bar.transform.localScale = new Vector3(4, 1, 1);
			bar.barPivot = pivot = Go("Fill", default, bar.transform).transform;
		});
		// Each of the 40 leaves gets an x scale of -1 or 1 while the scene is built, and both
		// signs are expected to appear.
		Assert.Contains(flipped, t => t.localScale.x == -1);
		Assert.Contains(flipped, t => t.localScale.x == 1);
		EngineHost.Step();
		// After one frame the vignette's (2, 2, 1) scale is expected at three quarters. Setting a
		// 1920 by 1080 screen below is expected to bring it back to (2, 2, 1).
		Assert.Equal(new Vector3(1.5f, 1.5f, 0.75f), vignette.localScale);
		Assert.Equal(0f, pivot.localScale.x);
		bar.SetProgress(0.25f);
		// Worked case: 0.25 progress on a bar scaled 4 in x gives the pivot an x scale of 0.25 / 4
		// = 0.0625.
		Assert.Equal(new Vector3(0.0625f, 1, 1), pivot.localScale);
		EngineHost.SetScreenSize(1920, 1080);
		EngineHost.Run(0.5f);
		Assert.Equal(new Vector3(2, 2, 1), vignette.localScale);
		// At 0.5 s the alpha should be within the random 0.5 to 0.6 band plus a little slack; by 2
		// s it is expected back at 1.
		Assert.InRange(panel.alpha, 0.5f, 0.62f);
		EngineHost.Run(1.5f);
		Assert.Equal(1f, panel.alpha, 3);
	}

	[Fact]
	public void GuiRowPanelAndToggle() {
		UIWidget[] widgets = null;
		GameObject spawner = null, menu = null;
		EngineHost.BuildScene(() => {
			GameObject row = Go("Row");
			row.transform.localPosition = new Vector3(0, 30, 0);
			widgets = new[] { Go("A", default, row.transform).AddComponent<UIWidget>(), Go("B", default, row.transform).AddComponent<UIWidget>() };
			widgets[1].width = 200;
			row.AddComponent<AllignWidgetsHorizontally>().widgets = widgets;
			GameObject panelPrefab = EngineHost.CreatePrefab("Settings");
			spawner = Go("Spawner");
			spawner.AddComponent<PanelSpawner>().panelToSpawn = panelPrefab.AddComponent<UIPanel>();
			menu = Go("Menu");
			Go("Toggle").AddComponent<ToggleGUI>().gameObjects = new[] { menu };
		});
		EngineHost.Step();
		Assert.Equal(new Vector3(0, 0, 0), widgets[0].transform.localPosition);
		Assert.Equal(new Vector3(150, 0, 0), widgets[1].transform.localPosition);
		// Lining up the widgets is expected to move only the row's x, to -175, while its y of 30
		// stays.
		Assert.Equal(new Vector3(-175, 30, 0), widgets[0].transform.parent.localPosition);
		// The panel is expected as a child of the spawner, under the prefab's name.
		Assert.NotNull(spawner.transform.Find("Settings").GetComponent<UIPanel>());
		EngineHost.PressKey(KeyCode.H);
		EngineHost.Step();
		// Each press of H flips whether the menu is active, so two presses bring it back.
		Assert.False(menu.activeSelf);
		EngineHost.PressKey(KeyCode.H);
		EngineHost.Step();
		Assert.True(menu.activeSelf);
	}
}

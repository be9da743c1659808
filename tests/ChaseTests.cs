/*
 * Plays the chase end to end through EngineHost. Each chase test resets the engine and
 * PlayerPrefs, registers a level built by the Chase action, and loads it with Load. It then drives
 * the level with lane taps and fixed 1/60 s steps while the progress manager's events are logged
 * as strings. Chase's builder assigns runner, fleeing and failSprite every time the level is
 * built, so after a reload those fields point at the new level's objects. The last test works
 * ChaseAudioContainer and AudioPool directly in a bare scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChaseSequence;
using UnityEngine;
using Xunit;

// The chase, played through the game's own chase classes in a level built in code: lanes
// at y 2, 0, -2 that are also the tap targets, the runner at x -4 (with the pursuer's slide), the
// catcher behind it at x -9, the fleeing runner at x 4 and the end trigger over its top lane.
public class ChaseTests {
	/// <summary>
	/// Assigned by the Chase builder on every build of the level and read by the tests after Load.
	/// </summary>
	ChaseCharacterMover runner, fleeing;
	GameObject failSprite;
	/// <summary>
	/// Log of the progress manager's events in the order raised, as "failed v", "dodged v", "chase
	/// failed" and "chase won", filled by the handlers Load attaches.
	/// </summary>
	List<string> events = new List<string>();

	/// <summary>
	/// Makes a named, tagged object at a local position (its world position when parent is null)
	/// with a 2D box of the given size. The trigger flag decides whether the box reports overlaps
	/// or blocks.
	/// </summary>
	static GameObject Box(string name, string tag, Vector2 at, Vector2 size, bool trigger, GameObject parent = null) {
		GameObject go = new GameObject(name) { tag = tag };
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = at;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	// A wave prefab of obstacles ("Bad"), lane markers ("Up") and the oranges, at (x, y) from its start.
	static GameObject Wave(params (string kind, float x, float y)[] parts) {
		GameObject wave = EngineHost.CreatePrefab("Wave");
		// Any kind other than "Bad" or "Up" falls to the last branch and makes oranges.
		foreach (var p in parts) {
			if (p.kind == "Bad") {
				GameObject o = Box("Obstacle", "ChaseCollider", new Vector2(p.x, p.y), Vector2.one * 0.8f, false, wave);
				// Only obstacles get a Rigidbody2D and ChaseCollider, so they are the only parts
				// FindObjectsOfType<ChaseCollider> finds later. Markers are small triggers and
				// oranges are plain solid boxes.
				o.AddComponent<Rigidbody2D>();
				o.AddComponent<ChaseCollider>();
			} else if (p.kind == "Up") {
				Box("Marker", "ChaseFleeingDirection", new Vector2(p.x, p.y), Vector2.one * 0.5f, true, wave).AddComponent<ChaseFleeingDirection>();
			} else {
				Box("Oranges", "Oranges", new Vector2(p.x, p.y), Vector2.one * 0.8f, false, wave);
			}
		}
		return wave;
	}

	/// <summary>
	/// Builds a lane-switching character at (x, 0), tagged with its own name (the end trigger is
	/// given the "Fleeing" tag) and sharing the lane transforms. The 0-to-1 linear curve makes a
	/// lane move interpolate evenly.
	/// </summary>
	ChaseCharacterMover Runner(string name, float x, Transform[] lanes) {
		GameObject go = Box(name, name, new Vector2(x, 0), Vector2.one, false);
		go.AddComponent<Rigidbody2D>();
		ChaseCharacterMover mover = go.AddComponent<ChaseCharacterMover>();
		mover.lanes = lanes;
		mover.moveLaneInterpolation = AnimationCurve.Linear(0, 0, 1, 1);
		return mover;
	}

	// The chase level; the last of the difficulty levels brings the end.
	Action Chase(params GameObject[][] levels) {
		// Returned as an action so the engine can rebuild the whole scene on every load, which the
		// retry in the failure test relies on.
		return () => {
			GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
			cam.transform.position = new Vector3(0, 0, -10);
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			// Orthographic size 5 at z -10 shows y from -5 to 5, so the lanes at y 2, 0 and -2 are
			// all in view for the taps.
			camera.orthographicSize = 5;
			new GameObject("UI Camera") { tag = "UICamera" }.AddComponent<Camera>();
			GameObject label = new GameObject("Dialogue") { tag = "Dialogue" };
			label.AddComponent<UILabel>();
			label.AddComponent<UILocalize>();
			GameObject m = new GameObject("Managers");
			m.AddComponent<DialogueManager>();
			// Mask 1 is the default layer's bit, the layer the lane colliders are on, so taps can
			// hit the lanes.
			m.AddComponent<TouchManager>().mask = 1;
			ChaseProgressManager progress = m.AddComponent<ChaseProgressManager>();
			// With a gain of 0.25 per counted dodge, the first test's expected log climbs 0.5,
			// 0.75, 1.
			progress.dodgeGain = 0.25f;
			progress.timeBeforeRetry = 6;
			ChaseSpeedController speed = m.AddComponent<ChaseSpeedController>();
			// Speed and highestSpeed are both 4 units per second, so obstacles placed 1 unit apart
			// pass 0.25 s apart.
			speed.speed = speed.highestSpeed = 4;
			Transform[] lanes = new Transform[3];
			// Lane i sits at y 2 - 2i, giving 2, 0 and -2. Each is 30 wide and 1.8 tall, which
			// leaves 0.2 gaps between neighbouring lanes.
			for (int i = 0; i < 3; i++) lanes[i] = Box("Lane" + i, "Untagged", new Vector2(0, 2 - 2 * i), new Vector2(30, 1.8f), true).transform;
			runner = Runner("Runner", -4, lanes);
			foreach (Transform lane in lanes) {
				// Each lane is its own tap target and carries its index in lanes, so a tap on a
				// lane names the lane the runner moves to.
				ChaseClickTrigger trigger = lane.gameObject.AddComponent<ChaseClickTrigger>();
				trigger.mover = runner;
				trigger.laneIndex = Array.IndexOf(lanes, lane);
			}
			GameObject r = runner.gameObject;
			r.AddComponent<ChaseDodgeCollision>();
			r.AddComponent<ChaseDisableColliderOnCollision>();
			ChaseDodgeHandler pursuer = r.AddComponent<ChaseDodgeHandler>();
			// Points on y 0 around the runner at x -4: -6 after a failed dodge, -2 after a dodge
			// and -12 once the chase fails. The tests then see the runner below -4.5 after a hit
			// and below -10 after failing.
			pursuer.failedPoint = new Vector3(-6, 0);
			pursuer.successPoint = new Vector3(-2, 0);
			pursuer.chaseFailedPoint = new Vector3(-12, 0);
			ChaseChangeSpriteOnFailure sprites = r.AddComponent<ChaseChangeSpriteOnFailure>();
			sprites.runSprite = new GameObject("Run");
			sprites.failSprite = failSprite = new GameObject("Fail");
			failSprite.SetActive(false);
			sprites.hitSpriteToDisplace = new GameObject("Hit");
			// A box 10 tall at x -9 spans every lane behind the runner, with dodgedWhenHit set;
			// obstacles that get past the runner reach it.
			Box("Catcher", "Untagged", new Vector2(-9, 0), new Vector2(1, 10), false).AddComponent<ChaseDodgeCollision>().dodgedWhenHit = true;
			fleeing = Runner("Fleeing", 4, lanes);
			fleeing.gameObject.AddComponent<ChaseFleeingCharacterController>();
			// The 1 × 1.5 box at (4, 2) covers y 1.25 to 2.75, while the fleeing runner's unit box
			// at y 0 covers -0.5 to 0.5. The two overlap only after the fleeing runner moves to
			// the top lane.
			ChaseEndChase end = Box("End", "Untagged", new Vector2(4, 2), new Vector2(1, 1.5f), true).AddComponent<ChaseEndChase>();
			end.sceneToGoTo = "Next";
			end.levelCompleteDifficulty = levels.Length - 1;
			end.tagToTriggerAnimationsOn = new[] { "Fleeing" };
			end.timeBeforeNextLevel = 1;
			GameObject spawner = new GameObject("Spawner");
			// Waves start at x 10 and are spaced 6 units, which is 1.5 s apart at speed 4.
			spawner.transform.position = new Vector3(10, 0);
			ChaseWaveSpawner waves = spawner.AddComponent<ChaseWaveSpawner>();
			waves.waveSpacing = 6;
			// One DifficultyLevel per argument array, kept in order. An empty array gives a level
			// with no waves.
			waves.difficultyLevels = Array.ConvertAll(levels, l => new ChaseWaveSpawner.DifficultyLevel { waves = l });
		};
	}

	void Load(string name) {
		// The handlers attach after one step, to whichever manager instance is current then. A
		// retry rebuilds the level without passing through Load again.
		Application.LoadLevel(name);
		EngineHost.Step();
		ChaseProgressManager p = ChaseProgressManager.instance;
		p.onDodgeFailed += v => events.Add("failed " + v);
		p.onDodgeSuccesful += v => events.Add("dodged " + v);
		p.onChaseFailed += () => events.Add("chase failed");
		p.onChaseSuccesful += () => events.Add("chase won");
	}

	static bool RunUntil(Func<bool> done, float seconds = 20) {
		// Advances in 1/60 s steps until done holds or seconds run out, so seconds = 1 allows at
		// most 60 steps. The final check lets a condition met on the last step still count.
		for (float t = 0; t < seconds && !done(); t += 1f / 60) EngineHost.Step();
		return done();
	}

	void TapLane(float y) {
		// World x 8 lies inside every lane's span of -15 to 15, at the height of the chosen lane.
		EngineHost.Tap(Camera.main.WorldToScreenPoint(new Vector3(8, y, 0)));
	}

	[Fact]
	public void TappedLanesHitsAndDodgesWinTheChaseAndTheFleeingRunnerGetsAway() {
		EngineHost.Reset(); PlayerPrefs.DeleteAll();
		// Two difficulty levels. The first sends one obstacle in the top lane; the second sends a
		// marker in the middle lane and oranges in the top lane. "Next" is the end trigger's
		// sceneToGoTo.
		EngineHost.RegisterLevel("Chase", Chase(new[] { Wave(("Bad", 0, 2)) }, new[] { Wave(("Up", 0, 0), ("Oranges", 3, 2)) }));
		EngineHost.RegisterLevel("Next", () => new GameObject("Next level"));
		Load("Chase");

		// Moving into the top lane puts the runner in line with the single obstacle, so the first
		// event logged is the failed dodge.
		TapLane(2);
		Assert.True(RunUntil(() => runner.transform.position.y == 2, 1));
		Assert.True(RunUntil(() => events.Count == 1));
		Assert.Equal("failed 0.25", events[0]);
		// The leftmost ChaseCollider is the obstacle furthest along toward the runner, which is
		// the one just hit. It is kept so the test can follow it past the catcher.
		Transform hit = UnityEngine.Object.FindObjectsOfType<ChaseCollider>().OrderBy(c => c.transform.position.x).First().transform;
		TapLane(0);
		// One second covers the linear lane move back to y 0.
		EngineHost.Run(1);
		Assert.Equal(0, runner.transform.position.y);
		Assert.True(runner.transform.position.x < -4.5f);   // the pursuer fell back

		// The hit obstacle passes the catcher without counting as dodged; the next three count.
		Assert.True(RunUntil(() => hit.position.x < -10));
		Assert.Single(events);
		// Forty seconds leave room for the remaining waves of both levels.
		Assert.True(RunUntil(() => events.Contains("chase won"), 40));
		Assert.Equal(new[] { "failed 0.25", "dodged 0.5", "dodged 0.75", "dodged 1", "chase won" }, events);
		Assert.True(RunUntil(() => Application.loadedLevelName == "Next"));
		Assert.Equal(2, fleeing.transform.position.y);   // changed lane at the marker
		Assert.True(fleeing.transform.position.x > 4);   // and ran off as the chase slowed
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void EnoughHitsFailTheChaseAndTheRetryCarriesTheFailureCount() {
		EngineHost.Reset(); PlayerPrefs.DeleteAll();
		// Three obstacles 1.5 units apart in the middle lane, where the runner starts, and no
		// waves in the second level.
		EngineHost.RegisterLevel("Chase", Chase(new[] { Wave(("Bad", 0, 0), ("Bad", 1.5f, 0), ("Bad", 3, 0)) }, new GameObject[0]));
		Load("Chase");
		// Kept because the runner field is replaced when the level is rebuilt for the retry.
		GameObject firstRunner = runner.gameObject;

		Assert.True(RunUntil(() => events.Contains("chase failed")));
		Assert.Equal(new[] { "failed 0.25", "failed 0", "chase failed" }, events);
		Assert.True(failSprite.activeSelf);
		Assert.Equal(1, ChaseFailureMessage.GetMessage().timesFailed);
		// Obstacles still reaching the runner and the catcher change nothing once the chase has failed.
		EngineHost.Run(5);
		Assert.Equal(3, events.Count);
		Assert.True(runner.transform.position.x < -10);

		// Unity's == treats a destroyed object as null, so this waits for the reload to destroy
		// the first level's runner.
		Assert.True(RunUntil(() => firstRunner == null, 2));   // the level is played again
		Assert.Equal(1, ChaseProgressManager.instance.timesFailed);
		// Read from the rebuilt level's manager, which carries the single earlier failure.
		Assert.Equal(0.5f, ChaseProgressManager.instance.progress);
		// failSprite now refers to the rebuilt level's object, which the builder starts inactive.
		Assert.False(failSprite.activeSelf);
		Assert.Empty(EngineHost.errors);
	}

	// A character that can speak, with its "DodgeFailed" lines of a second each.
	static CharacterDialogueContainer Speaker(string name, params string[] keys) {
		GameObject go = new GameObject(name);
		go.AddComponent<Character>();
		go.AddComponent<CharacterStateMachine>();
		go.AddComponent<CharacterHeading>();
		go.AddComponent<CharacterAnimationController>();
		GameObject sprite = new GameObject("TalkSprite");
		sprite.transform.parent = go.transform;
		sprite.AddComponent<Animator>();
		sprite.AddComponent<Unigayo.Lipsync2DAnimator>();
		go.AddComponent<TalkStateAnimator>();
		CharacterDialogueContainer lines = go.AddComponent<CharacterDialogueContainer>();
		CharacterDialogueContainer.Category c = new CharacterDialogueContainer.Category { name = "DodgeFailed" };
		// Each key becomes one single-sentence dialogue lasting 1 s, in the order given.
		foreach (string key in keys) c.dialogues.Add(new Dialogue { sentences = { new Dialogue.Sentence { localisationKey = key, duration = 1 } } });
		lines.categories.Add(c);
		return lines;
	}

	[Fact]
	public void HitsBringLinesInTurnAndNoneWhileALineRuns() {
		EngineHost.Reset(); PlayerPrefs.DeleteAll();
		// Obstacles come in pairs 0.25 s apart, a pair every 1.5 s.
		EngineHost.RegisterLevel("Chase", () => {
			Chase(new[] { Wave(("Bad", 0, 0), ("Bad", 1, 0)) }, new GameObject[0])();
			new GameObject("Music").AddComponent<MusicController>();
			GameObject highlight = EngineHost.CreatePrefab("Highlight");
			highlight.AddComponent<SpriteRenderer>();
			new GameObject("Highlights").AddComponent<HighlightManager>().walkHighlightPrefab = highlight.AddComponent<TouchPromptCircle>();
			ChaseDialogueOnCollision talk = runner.gameObject.AddComponent<ChaseDialogueOnCollision>();
			talk.dominantDialogueContainer = Speaker("Bertram", "b1", "b2");
			talk.otherDialogueContainer = Speaker("Gavin", "g1");
			talk.ChanceForOtherToRun = -1;   // the other speaks only after the dominant one
		});
		Load("Chase");
		// Set after Load because the DialogueManager only exists once the level has been built.
		DialogueManager.instance.audioContainers = new List<DialogueAudioMappingContainer>();
		ChaseProgressManager.instance.hitLoss = 0.05f;
		UILabel label = GameObject.FindGameObjectWithTag("Dialogue").GetComponent<UILabel>();
		List<string> lines = new List<string>();
		string shown = "";
		// The condition never returns true, so the run lasts the full 8.7 s. Each new non-empty
		// label text is recorded, and because shown also takes the empty text, a line repeated
		// after a blank would be recorded again.
		RunUntil(() => { if (label.text != shown && (shown = label.text) != "") lines.Add(shown); return false; }, 8.7f);

		Assert.Equal(6, events.Count(e => e.StartsWith("failed")));   // three pairs hit
		Assert.Equal(new[] { "b1", "g1", "b2" }, lines);
		Assert.Empty(EngineHost.errors);
	}

	[Fact]
	public void ACategoryPlaysOneClipAtATimeFollowingItsAnchor() {
		EngineHost.Reset(); PlayerPrefs.DeleteAll();
		// Fifty samples at 100 Hz make each clip 0.5 s long.
		AudioClip[] clips = { AudioClip.Create("hit0", 50, 1, 100, false), AudioClip.Create("hit1", 50, 1, 100, false) };
		Transform anchor = null;
		ChaseAudioContainer sounds = null;
		EngineHost.BuildScene(() => {
			anchor = new GameObject("Runner").transform;
			sounds = new GameObject("Sounds").AddComponent<ChaseAudioContainer>();
			sounds.categories.Add(new ChaseAudioContainer.Category { name = "Hit", clips = clips });
		});
		EngineHost.Step();
		// Collects every AudioSource that is playing, on whatever object it sits.
		Func<AudioSource[]> playing = () => UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).ToArray();

		sounds.PlaySoundFromCategory("Hit", anchor);
		AudioSource source = Assert.Single(playing());
		Assert.Same(clips[1], source.clip);   // the sequential pick starts at the second clip
		anchor.position = new Vector3(3, 2, 0);
		EngineHost.Step();
		sounds.PlaySoundFromCategory("Hit", anchor);   // dropped: the category is playing
		EngineHost.Step();
		Assert.Same(source, Assert.Single(playing()));
		// The player has moved with the anchor to (3, 2, 0) while its clip plays.
		Assert.Equal(anchor.position, source.transform.position);

		EngineHost.Run(0.5f);   // the clip has ended: the player stays put and the category is free
		anchor.position = new Vector3(-3, 0, 0);
		EngineHost.Step();
		Assert.Empty(playing());
		Assert.Equal(new Vector3(3, 2, 0), source.transform.position);
		sounds.PlaySoundFromCategory("Hit", anchor);
		Assert.Same(source, Assert.Single(playing()));   // the pooled player again
		Assert.Same(clips[0], source.clip);
		// 0.6 s lets the clip started above finish before the pool is drained.
		EngineHost.Run(0.6f);
		List<AudioPlayer> held = new List<AudioPlayer>();
		AudioPlayer p;
		while (AudioPool.GetAudioPlayer(out p)) held.Add(p);
		sounds.PlaySoundFromCategory("Hit", anchor);   // no free player: nothing plays, the category stays free
		// Returning one player lets the next request play again.
		held[0].Release();
		sounds.PlaySoundFromCategory("Hit", anchor);
		Assert.Single(playing());
		Assert.Empty(EngineHost.errors);
	}
}

// Stand-in for the engine's player loop and scene management (UnityEngine): the host through which the
// example and the tests play the engine's part.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class EngineHost {
		internal class PendingInvoke { internal MonoBehaviour owner; internal string methodName; internal float due, repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static string pendingLevel, clickText;
		internal static bool clickSeen;
		static int suspend;
		static string prefsPath;

		public static readonly List<string> openedUrls = new List<string>();   // Application.OpenURL
		public static readonly List<string> screenshots = new List<string>();   // Application.CaptureScreenshot paths
		public static readonly List<string> errors = new List<string>();   // Debug.LogError/LogException messages since Reset
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;

		public static string playerPrefsPath {
			get { return prefsPath ?? (prefsPath = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt")); }
			set { prefsPath = value; PlayerPrefs.Load(); }
		}

		public static void Reset() {
			foreach (var go in objects) if (!go.transform.root.gameObject.isAsset) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear();
			behaviours.Clear();
			Coroutine.running.Clear();
			pendingDestroys.Clear();
			invokes.Clear();
			levels.Clear();
			openedUrls.Clear();
			screenshots.Clear();
			errors.Clear();
			pendingLevel = clickText = null;
			suspend = 0;
			Time.Reset();
			Input.Reset();
			Screen.width = 1024;
			Screen.height = 768;
			Screen.showCursor = true;
			Application.loadedLevelName = "";
			internetReachability = NetworkReachability.NotReachable;
			PlayerPrefs.Load();
			FrameSystems.Reset();
		}

		public static void RegisterLevel(string name, Action build) { levels[name] = build; }

		public static void BuildScene(Action build) {
			suspend++;
			try { build(); } finally { suspend--; }
			if (suspend == 0) foreach (var go in objects.ToArray()) RefreshObject(go);
		}

		public static GameObject CreatePrefab(string name) {
			var go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		public static void Step(float deltaTime = 1f / 60f) {
			// Each frame moves time on by exactly the given step, whereas Unity's frame time comes
			// from the real clock.
			Time.Advance(deltaTime);
			Input.Advance();
			FrameSystems.Step();
			behaviours.RemoveAll(b => b.destroyed);
			var list = behaviours.ToArray();
			foreach (var b in list) if (b.isOn && !b.started && !b.destroyed) {
				b.started = true;
				var routine = Messages.Call(b, "Start", null, false) as System.Collections.IEnumerator;
				if (routine != null) ((MonoBehaviour)b).StartCoroutine(routine);
			}
			foreach (var b in list) if (b.isOn && b.started && !b.destroyed) Messages.Call(b, "Update", null, false);
			foreach (var inv in invokes.ToArray()) {
				if (inv.due > Time.time || !invokes.Contains(inv)) continue;
				if (inv.repeat > 0f) inv.due += inv.repeat; else invokes.Remove(inv);
				bool called;
				if (!inv.owner.destroyed) Messages.Call(inv.owner, inv.methodName, null, false, out called);
				else called = true;
				if (!called) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.methodName + " couldn't be called.");
			}
			Coroutine.RunAll();
			foreach (var b in list) if (b.isOn && b.started && !b.destroyed) Messages.Call(b, "LateUpdate", null, false);
			// OnGUI is called once per frame here, whereas Unity calls it several times a frame,
			// once for each GUI event such as layout, repaint and input.
			foreach (var b in list) if (b.isOn && !b.destroyed) Messages.Call(b, "OnGUI", null, false);
			EndOfFrame();
		}

		static void EndOfFrame() {
			var due = pendingDestroys.FindAll(p => p.Value <= Time.time);
			pendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (var p in due) DestroyNow(p.Key);
			objects.RemoveAll(go => go.destroyed);
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach (var go in objects.ToArray()) if (go.inScene && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
				Application.loadedLevelName = level;
				Action build;
				if (levels.TryGetValue(level, out build)) BuildScene(build);
				else Debug.LogError("Level '" + level + "' couldn't be loaded because it is not registered");
			}
			Input.EndFrame();
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f) {
			for (float t = 0f; t < seconds - 1e-5f; t += deltaTime) Step(deltaTime);
		}

		public static void SetMousePosition(Vector2 screenPosition) { Input.mousePosition = new Vector3(screenPosition.x, screenPosition.y, 0f); }
		public static void SetMouseButton(int button, bool down) { Input.pendingButtons[button] = down; }
		public static void Tap(Vector2 screenPosition) {
			SetMousePosition(screenPosition);
			SetMouseButton(0, true);
			Step();
			SetMouseButton(0, false);
			Step();
		}
		public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }
		public static void SetTouchCount(int count) { Input.touchCount = count; }
		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

		public static bool ClickButton(string text) {
			clickText = text;
			clickSeen = false;
			try { Step(); } finally { clickText = null; }
			return clickSeen;
		}

		/// <summary>
		/// Only OnApplicationQuit is sent, to each scene behaviour that is not destroyed, whether
		/// or not it is enabled or on an active object; Unity goes on to tear the scene down,
		/// calling OnDisable and OnDestroy, which this stub does not.
		/// </summary>
		public static void Quit() { foreach (var b in SceneBehaviours()) Messages.Call(b, "OnApplicationQuit", null, false); }

		// ---- engine internals used by the other stand-in types ----

		static List<Behaviour> SceneBehaviours() { return behaviours.FindAll(b => !b.destroyed && b.gameObject.inScene); }

		internal static IEnumerable<GameObject> SceneObjects(bool includeInactive) {
			foreach (var go in objects.ToArray()) if (go.inScene && (includeInactive || go.activeInHierarchy)) yield return go;
		}

		// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object (held back while a scene builds).
		internal static void Refresh(Behaviour b) {
			if (suspend > 0 || b.destroyed) return;
			GameObject go = b.gameObject;
			bool live = go.inScene && go.activeInHierarchy;
			if (live && !b.awoken) {
				b.awoken = true;
				Messages.Call(b, "Awake", null, false);
				live = !b.destroyed && go.inScene && go.activeInHierarchy;
			}
			bool on = live && b.enabledFlag;
			if (on == b.isOn) return;
			b.isOn = on;
			Messages.Call(b, on ? "OnEnable" : "OnDisable", null, false);
		}

		static void RefreshObject(GameObject go) {
			foreach (var c in go.components.ToArray()) {
				var b = c as Behaviour;
				if (b == null) continue;
				Refresh(b);
				if (!go.activeInHierarchy && b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
			}
		}

		internal static void RefreshTree(GameObject go) {
			RefreshObject(go);
			foreach (Transform child in go.transform) RefreshTree(child.gameObject);
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			var go = obj as GameObject;
			if (go != null) {
				var all = go.GetComponentsInChildren<Behaviour>(true);
				foreach (var b in all) if (b.isOn) { b.isOn = false; Messages.Call(b, "OnDisable", null, false); }
				foreach (var b in all) if (b.awoken && !b.destroyed) Messages.Call(b, "OnDestroy", null, false);
				foreach (var t in go.GetComponentsInChildren<Transform>(true)) Drop(t.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			var comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
			var beh = obj as Behaviour;
			if (beh != null && beh.isOn) { beh.isOn = false; Messages.Call(beh, "OnDisable", null, false); }
			if (obj is ScriptableObject) Messages.Call(obj, "OnDisable", null, false);
			if (beh != null ? beh.awoken : comp == null) Messages.Call(obj, "OnDestroy", null, false);
			if (comp != null) { comp.gameObject.components.Remove(comp); StopComponent(comp); }
			obj.destroyed = true;
		}

		static void Drop(GameObject go) {
			foreach (var c in go.components) { StopComponent(c); c.destroyed = true; }
			go.destroyed = true;
		}

		static void StopComponent(Component c) {
			var mb = c as MonoBehaviour;
			if (mb == null) return;
			mb.StopAllCoroutines();
			mb.CancelInvoke();
			behaviours.Remove(mb);
		}

		internal static int Suspend(int delta) { return suspend += delta; }
		internal static void Log(string text, bool error) {
			if (error) errors.Add(text);
			Console.WriteLine(text);
		}
	}
}

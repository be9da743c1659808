// Stand-in for the engine's Time, Input, KeyCode, Screen and Cursor (UnityEngine), written for this project's
// scripts; the host (EngineHost) drives them.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt) {
			frameCount++;
			// Any dt passes through here scaled but uncapped, unlike Unity, which caps deltaTime
			// at Time.maximumDeltaTime.
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
		}
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0f; timeScale = 1f; frameCount = 0; }
	}

	public static class Input {
		internal static readonly bool[] pendingButtons = new bool[3];
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get; internal set; }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void Advance() {
			for (int i = 0; i < 3; i++) {
				down[i] = pendingButtons[i] && !held[i];
				up[i] = !pendingButtons[i] && held[i];
				held[i] = pendingButtons[i];
			}
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
		}
		internal static void EndFrame() { keysDown.Clear(); }
		internal static void Reset() {
			for (int i = 0; i < 3; i++) pendingButtons[i] = held[i] = down[i] = up[i] = false;
			pendingKeys.Clear();
			keysDown.Clear();
			mousePosition = Vector3.zero;
			touchCount = 0;
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Screen {
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static bool showCursor { get; set; } = true;
	}

	public enum CursorMode { Auto, ForceSoftware }

	public static class Cursor {
		/// <summary>
		/// The body is empty, so the cursor image never changes here, while Unity switches to the
		/// given texture.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}
}

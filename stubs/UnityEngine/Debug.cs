// Stand-in for the engine's Debug, Gizmos, GUILayout and script attributes (UnityEngine), written for this
// project's scripts. Drawing is editor/debug only: no-ops here.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message, Object context = null) { EngineHost.Log(message == null ? "Null" : message.ToString(), false); }
		/// <summary>
		/// In this stub, warnings and errors are written to the console as text with a prefix, and
		/// errors are also kept in EngineHost.errors, whereas Unity records the entry's type with
		/// the message.
		/// </summary>
		public static void LogWarning(object message, Object context = null) { EngineHost.Log("Warning: " + message, false); }
		public static void LogError(object message, Object context = null) { EngineHost.Log("Error: " + message, true); }
		public static void LogException(Exception exception, Object context = null) { EngineHost.Log("Exception: " + exception, true); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
	}

	public sealed class GUILayoutOption { }

	// Immediate-mode debug GUI: only buttons do something, when EngineHost.ClickButton asks for their text.
	public static class GUILayout {
		public static bool Button(string text, params GUILayoutOption[] options) {
			if (EngineHost.clickText == null || text != EngineHost.clickText) return false;
			EngineHost.clickSeen = true;
			return true;
		}
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		/// <summary>
		/// Nothing scrolls here, so the position comes back unchanged, whereas Unity returns the
		/// position after the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute {
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}

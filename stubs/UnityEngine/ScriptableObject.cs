// Stand-in for the engine's ScriptableObject (UnityEngine), written for this project's scripts.
using System;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Created(so);
			return so;
		}
		internal static void Created(ScriptableObject so) {
			Messages.Call(so, "Awake", null, false);
			Messages.Call(so, "OnEnable", null, false);
		}
	}
}

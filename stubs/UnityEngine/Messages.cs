// Stand-in for the engine's message sending by method name (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Messages {
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// The methods of that name at the most derived level that declares one taking at most one parameter.
		static MethodInfo[] Find(Type type, string name) {
			var key = (type, name);
			MethodInfo[] found;
			if (cache.TryGetValue(key, out found)) return found;
			found = null;
			for (var t = type; t != null && found == null; t = t.BaseType) {
				var list = Array.FindAll(t.GetMethods(Flags), m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
				if (list.Length > 0) found = list;
			}
			cache[key] = found;
			return found;
		}

		internal static bool Has(object target, string name) { return Find(target.GetType(), name) != null; }

		// Calls the message on one object; returns the method's result (null when there is none).
		internal static object Call(object target, string name, object value, bool hasValue) {
			bool called;
			return Call(target, name, value, hasValue, out called);
		}
		internal static object Call(object target, string name, object value, bool hasValue, out bool called) {
			called = false;
			var methods = Find(target.GetType(), name);
			if (methods == null) return null;
			MethodInfo pick = null, none = null, one = null;
			foreach (var m in methods) {
				var ps = m.GetParameters();
				if (ps.Length == 0) none = m;
				else if (hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) pick = m;
				else if (one == null) one = m;
			}
			pick = pick ?? none ?? one;
			var pars = pick.GetParameters();
			object[] args = null;
			if (pars.Length == 1) {
				Type pt = pars[0].ParameterType;
				args = new[] { value != null || !pt.IsValueType ? value : pars[0].HasDefaultValue ? pars[0].DefaultValue : Activator.CreateInstance(pt) };
			}
			called = true;
			try {
				return pick.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			} catch (ArgumentException e) {
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": " + e.Message);
			}
			return null;
		}

		// mode 0: the object, 1: the object and its parents.
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options, int mode) {
			bool any = false;
			Deliver(go, name, value, mode, ref any);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		static void Deliver(GameObject go, string name, object value, int mode, ref bool any) {
			if (go == null || !go.activeInHierarchy) return;
			// Every component is tried, not only MonoBehaviours as in Unity, so a message named
			// like a method of Transform or another built-in component calls that method.
			foreach (var c in go.components.ToArray()) {
				if (c.destroyed) continue;
				bool called;
				Call(c, name, value, value != null, out called);
				any |= called;
			}
			if (mode == 1 && go.transform.parent != null) Deliver(go.transform.parent.gameObject, name, value, mode, ref any);
		}
	}
}

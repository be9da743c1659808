// Stand-in for the engine's object cloning behind Object.Instantiate (UnityEngine), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Cloner {
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static readonly object Skip = new object();

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.objName = original.objName + "(Clone)";
				if (copy is ScriptableObject) ScriptableObject.Created((ScriptableObject)copy);
				return copy;
			}
			EngineHost.Suspend(1);
			GameObject clone;
			try {
				clone = CloneTree(source, null, map);
				foreach (var pair in map) if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
				clone.objName = source.objName + "(Clone)";
				clone.transform.position = position ?? source.transform.position;
				clone.transform.rotation = rotation ?? source.transform.rotation;
			} finally { EngineHost.Suspend(-1); }
			if (EngineHost.Suspend(0) == 0) EngineHost.RefreshTree(clone);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map) {
			var go = new GameObject(src.objName);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfFlag = src.activeSelfFlag;
			if (parent != null) go.transform.SetParentRaw(parent);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
				var b = copy as Behaviour;
				if (b != null) { b.enabledFlag = ((Behaviour)c).enabledFlag; EngineHost.behaviours.Add(b); }
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// The fields the engine serialises: public or [SerializeField], not [NonSerialized], readonly, const or delegates.
		static List<FieldInfo> Fields(Type type) {
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						list.Add(f);
			fieldCache[type] = list;
			return list;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth) {
			foreach (var f in Fields(src.GetType())) {
				object v = CloneValue(f.GetValue(src), map, depth);
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth) {
			// A null field stays null in the clone, while Unity's serializer gives null fields of
			// serializable class, array and List types a new empty value.
			if (v == null) return null;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			// Every struct is copied as is here, including any references it holds, while Unity
			// copies only the structs it can serialize.
			if (t.IsValueType || v is string) return v;
			if (depth > 7 || v is Delegate) return Skip;
			var arr = v as Array;
			if (arr != null) {
				if (arr.Rank != 1) return Skip;
				var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { object e = CloneValue(arr.GetValue(i), map, depth + 1); copy.SetValue(e == Skip ? null : e, i); }
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CloneValue(e, map, depth + 1); copy.Add(c == Skip ? null : c); }
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract) {
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return Skip;
		}
	}
}

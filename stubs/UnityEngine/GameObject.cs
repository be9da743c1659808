// Stand-in for the engine's GameObject (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keepOnLoad, activeSelfFlag = true;
		Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) {
			objName = name;
			tr = new Transform();
			tr.go = this;
			this.components.Add(tr);
			EngineHost.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
		/// in its tag list is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is kept as the layer here, while Unity only accepts layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		internal bool inScene { get { return !destroyed && !tr.root.gameObject.isAsset; } }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			EngineHost.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			if (type == typeof(Transform)) return tr;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is Behaviour b) { EngineHost.behaviours.Add(b); EngineHost.Refresh(b); }
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
		public Component GetComponent(string type) {
			foreach (var c in components) for (var t = c.GetType(); t != null; t = t.BaseType) if (t.Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }
		public T[] GetComponents<T>() { return Collect<T>(this, false, false).ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { var l = Collect<T>(this, true, includeInactive); return l.Count > 0 ? l[0] : default(T); }
		public Component GetComponentInChildren(Type type) { foreach (var c in Collect<Component>(this, true, false)) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(this, true, includeInactive).ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect<Component>(this, true, includeInactive).FindAll(type.IsInstanceOfType).ToArray(); }
		public T GetComponentInParent<T>() {
			for (var t = tr; t != null; t = t.parent) if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		static List<T> Collect<T>(GameObject go, bool deep, bool includeInactive, List<T> into = null) {
			into = into ?? new List<T>();
			if (deep && !includeInactive && !go.activeInHierarchy) return into;
			foreach (var c in go.components) if (c is T t) into.Add(t);
			if (deep) foreach (var child in go.tr.children) Collect(child.gameObject, true, includeInactive, into);
			return into;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Messages.Send(this, methodName, value, options, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options, 0); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Messages.Send(this, methodName, value, options, 1); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, options, 1); }

		public static GameObject Find(string name) {
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (var go in EngineHost.SceneObjects(false)) {
				if (slash < 0) { if (go.objName == path) return go; continue; }
				if (go.objName != path.Substring(0, slash)) continue;
				var t = go.tr.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { foreach (var go in EngineHost.SceneObjects(false)) if (go.tag == tag) return go; return null; }

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}

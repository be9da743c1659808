// Stand-in for the engine's physics step (UnityEngine), written for this project's scripts: each frame, colliders
// of active objects whose world bounds overlap get trigger messages (at least one a trigger) or, in 2D, collision
// messages (neither a trigger, at least one with a Rigidbody2D). Touching pairs are kept between frames.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	internal static class FrameSystems {
		sealed class Pair {
			public Component a, b;
			public bool trigger, twoD;
		}
		sealed class PairComparer : IEqualityComparer<Pair> {
			public bool Equals(Pair x, Pair y) {
				return ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b) || ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a);
			}
			public int GetHashCode(Pair p) { return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b); }
		}
		static readonly PairComparer comparer = new PairComparer();
		static HashSet<Pair> touching = new HashSet<Pair>(comparer);

		public static void Reset() { touching.Clear(); }

		public static void Step() {
			List<Pair> now = new List<Pair>();
			List<Collider> c3 = new List<Collider>();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider))) if (c.live) c3.Add(c);
			Bounds[] b3 = c3.ConvertAll(c => c.bounds).ToArray();
			for (int i = 0; i < c3.Count; i++)
				for (int j = i + 1; j < c3.Count; j++) {
					Collider a = c3[i], b = c3[j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && b3[i].Intersects(b3[j]))
						now.Add(new Pair { a = a, b = b, trigger = true });
				}

			List<Collider2D> c2 = new List<Collider2D>();
			foreach (Collider2D c in (Collider2D[])Object.FindObjectsOfType(typeof(Collider2D))) if (c.live) c2.Add(c);
			int n = c2.Count;
			Vector2[] lo = new Vector2[n], hi = new Vector2[n];
			Rigidbody2D[] rb = new Rigidbody2D[n];
			for (int i = 0; i < n; i++) { c2[i].Extent(out lo[i], out hi[i]); rb[i] = c2[i].attachedRigidbody; }
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++) {
					Collider2D a = c2[i], b = c2[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (a.gameObject == b.gameObject || !trigger && (rb[i] == null && rb[j] == null || rb[i] == rb[j])) continue;
					if (lo[i].x <= hi[j].x && lo[j].x <= hi[i].x && lo[i].y <= hi[j].y && lo[j].y <= hi[i].y)
						now.Add(new Pair { a = a, b = b, trigger = trigger, twoD = true });
				}

			HashSet<Pair> current = new HashSet<Pair>(now, comparer);
			foreach (Pair p in touching)
				if (!current.Contains(p)) Send(p, "Exit");
			foreach (Pair p in now) {
				bool was = touching.Contains(p);
				if (!was) Send(p, "Enter");
				else if (p.trigger) Send(p, "Stay");
			}
			touching = current;
		}

		// Each side gets the message with the other's collider (or a Collision2D about it); destroyed sides get nothing.
		static void Send(Pair p, string phase) {
			string name = (p.trigger ? "OnTrigger" : "OnCollision") + phase + (p.twoD ? "2D" : "");
			if (!p.trigger && phase == "Stay") return;
			Deliver(p.a, p.b, name, p.trigger);
			Deliver(p.b, p.a, name, p.trigger);
		}
		static void Deliver(Component to, Component other, string name, bool trigger) {
			if (to == null || to.gameObject == null) return;
			to.gameObject.SendMessage(name, trigger ? (object)other : new Collision2D((Collider2D)other), SendMessageOptions.DontRequireReceiver);
		}
	}
}

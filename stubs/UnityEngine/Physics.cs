// Stand-in for the engine's colliders, rigidbodies, raycasts (Physics, Physics2D) and hit records (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public abstract class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public abstract Bounds bounds { get; }
		internal bool live { get { return m_Enabled && gameObject.activeInHierarchy; } }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class BoxCollider : Collider {
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		// World box from the position and lossy scale (rotation is not modelled).
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(m_Center, s), Abs(Vector3.Scale(m_Size, s)));
			}
		}
	}

	public abstract class Collider2D : Component {
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;
		[SerializeField] Vector2 m_Offset;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public Vector2 center { get { return m_Offset; } set { m_Offset = value; } }
		internal bool live { get { return m_Enabled && gameObject.activeInHierarchy; } }

		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public Bounds bounds {
			get {
				Vector2 lo, hi;
				Extent(out lo, out hi);
				Bounds b = new Bounds();
				b.SetMinMax(new Vector3(lo.x, lo.y, transform.position.z), new Vector3(hi.x, hi.y, transform.position.z));
				return b;
			}
		}

		/// <summary>
		/// Only the lossy scale and the position place a local point; rotation is never applied, so
		/// every 2D shape here stays axis-aligned, unlike Unity, whose 2D colliders turn with their
		/// transform.
		/// </summary>
		internal Vector2 World(Vector2 local) {
			Vector3 s = transform.lossyScale;
			return (Vector2)transform.position + Vector2.Scale(local + m_Offset, s);
		}
		internal abstract void Extent(out Vector2 lo, out Vector2 hi);
		internal abstract bool Contains(Vector2 p);
		// Distance along a unit direction to the shape's outline, or -1 when missed (0 when the origin is inside).
		internal abstract float Enter(Vector2 o, Vector2 d);

		internal static bool PolyContains(Vector2[] poly, Vector2 p, bool inside) {
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++) {
				if ((poly[i].y > p.y) != (poly[j].y > p.y)
					&& p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x) inside = !inside;
			}
			return inside;
		}
		internal static float PolyEnter(Vector2[] poly, Vector2 o, Vector2 d, float best) {
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++) {
				Vector2 e = poly[i] - poly[j], w = poly[j] - o;
				float den = d.x * e.y - d.y * e.x;
				if (Math.Abs(den) < 1e-9f) continue;
				float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
				if (t >= 0 && u >= 0 && u <= 1 && (best < 0 || t < best)) best = t;
			}
			return best;
		}
	}

	public class BoxCollider2D : Collider2D {
		[SerializeField] Vector2 m_Size = Vector2.one;
		public Vector2 size { get { return m_Size; } set { m_Size = value; } }
		Vector2[] Corners() {
			Vector2 h = m_Size * 0.5f;
			return new[] { World(new Vector2(-h.x, -h.y)), World(new Vector2(h.x, -h.y)), World(new Vector2(h.x, h.y)), World(new Vector2(-h.x, h.y)) };
		}
		internal override void Extent(out Vector2 lo, out Vector2 hi) {
			Vector2[] c = Corners();
			lo = Vector2.Min(c[0], c[2]); hi = Vector2.Max(c[0], c[2]);
		}
		internal override bool Contains(Vector2 p) {
			Vector2 lo, hi;
			Extent(out lo, out hi);
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y;
		}
		internal override float Enter(Vector2 o, Vector2 d) { return Contains(o) ? 0 : PolyEnter(Corners(), o, d, -1); }
	}

	public class CircleCollider2D : Collider2D {
		[SerializeField] float m_Radius = 0.5f;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		float worldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override void Extent(out Vector2 lo, out Vector2 hi) {
			Vector2 c = World(Vector2.zero), r = Vector2.one * worldRadius;
			lo = c - r; hi = c + r;
		}
		internal override bool Contains(Vector2 p) { return (p - World(Vector2.zero)).sqrMagnitude <= worldRadius * worldRadius; }
		internal override float Enter(Vector2 o, Vector2 d) {
			if (Contains(o)) return 0;
			Vector2 m = o - World(Vector2.zero);
			float b = Vector2.Dot(m, d), c = m.sqrMagnitude - worldRadius * worldRadius, disc = b * b - c;
			if (b > 0 || disc < 0) return -1;
			return -b - (float)Math.Sqrt(disc);
		}
	}

	public class PolygonCollider2D : Collider2D {
		[SerializeField] Vector2[][] m_Paths = { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
		public Vector2[] points { get { return GetPath(0); } set { SetPath(0, value); } }
		public Vector2[] GetPath(int index) { return (Vector2[])m_Paths[index].Clone(); }
		public void SetPath(int index, Vector2[] points) {
			Vector2[][] p = (Vector2[][])m_Paths.Clone();
			p[index] = (Vector2[])points.Clone();
			m_Paths = p;
		}
		Vector2[] WorldPath(int i) { return Array.ConvertAll(m_Paths[i], World); }
		internal override void Extent(out Vector2 lo, out Vector2 hi) {
			lo = Vector2.one * float.MaxValue; hi = -lo;
			for (int i = 0; i < m_Paths.Length; i++)
				foreach (Vector2 p in WorldPath(i)) { lo = Vector2.Min(lo, p); hi = Vector2.Max(hi, p); }
		}
		internal override bool Contains(Vector2 p) {
			bool inside = false;
			for (int i = 0; i < m_Paths.Length; i++) inside = PolyContains(WorldPath(i), p, inside);
			return inside;
		}
		internal override float Enter(Vector2 o, Vector2 d) {
			if (Contains(o)) return 0;
			float best = -1;
			for (int i = 0; i < m_Paths.Length; i++) best = PolyEnter(WorldPath(i), o, d, best);
			return best;
		}
	}

	public class Rigidbody2D : Component {
		/// <summary>
		/// Sleep has an empty body in this stub, unlike Unity, which puts the body to sleep.
		/// </summary>
		public void Sleep() { }
	}

	public class Collision2D {
		internal Collision2D(Collider2D other) { collider = other; }
		public Collider2D collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit2D {
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics {
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		internal static bool InMask(Component c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		// Every enabled collider of an active object in the mask that the ray meets within distance, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider))) {
				if (!c.live || !InMask(c, layerMask)) continue;
				// Each collider is met where the ray meets its world bounds box, not its own shape
				// as in Unity.
				float t = c.bounds.IntersectRay(ray);
				if (t >= 0 && t <= distance) hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t });
			}
			// Hits are sorted nearest first here, while Unity's Physics.RaycastAll returns them in
			// no set order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit hit;
			return Raycast(ray, out hit, distance, layerMask);
		}
	}

	public static class Physics2D {
		public const int IgnoreRaycastLayer = Physics.IgnoreRaycastLayer;
		public const int DefaultRaycastLayers = Physics.DefaultRaycastLayers;

		static IEnumerable<Collider2D> Live(int mask) {
			foreach (Collider2D c in (Collider2D[])Object.FindObjectsOfType(typeof(Collider2D)))
				if (c.live && Physics.InMask(c, mask)) yield return c;
		}
		static RaycastHit2D[] Sorted(List<RaycastHit2D> hits) {
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// A 3D ray against the 2D shapes: each is met where the ray crosses its object's z plane.
		public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			if (Math.Abs(ray.direction.z) < 1e-9f) return hits.ToArray();
			foreach (Collider2D c in Live(layerMask)) {
				float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
				if (t < 0 || t > distance) continue;
				Vector3 p = ray.GetPoint(t);
				if (c.Contains(p)) hits.Add(new RaycastHit2D { collider = c, point = p, distance = t, fraction = float.IsInfinity(distance) ? 0 : t / distance });
			}
			return Sorted(hits);
		}
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			RaycastHit2D[] hits = GetRayIntersectionAll(ray, distance, layerMask);
			return hits.Length > 0 ? hits[0] : new RaycastHit2D();
		}

		// A ray in the xy plane; shapes holding the origin are hit at distance 0 (so a zero direction tests the point).
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Live(layerMask)) {
				float t = d == Vector2.zero ? (c.Contains(origin) ? 0 : -1) : c.Enter(origin, d);
				if (t >= 0 && t <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t, fraction = float.IsInfinity(distance) ? 0 : t / distance });
			}
			return Sorted(hits);
		}
	}
}

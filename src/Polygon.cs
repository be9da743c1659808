using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A walkable area: an outline with holes. Points on an edge count as inside for lines.
/// </summary>
public class Polygon {
	private const float epsilon = 0.0001f;

	private List<List<Vector2>> rings = new List<List<Vector2>>();

	public Polygon(List<Vector2> points, List<List<Vector2>> holes) {
		rings.Add(points);
		rings.AddRange(holes);
	}

	/// <summary>
	/// Inside the outline and outside every hole (even-odd over all rings).
	/// </summary>
	public bool PointInside(Vector2 point) {
		bool inside = false;
		foreach (List<Vector2> ring in rings) {
			for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++) {
				Vector2 a = ring[i], b = ring[j];
				if ((a.y > point.y) != (b.y > point.y) && point.x < a.x + (point.y - a.y) * (b.x - a.x) / (b.y - a.y)) {
					inside = !inside;
				}
			}
		}
		return inside;
	}

	/// <summary>
	/// The closest point on any edge, moved offset further into the polygon.
	/// </summary>
	public Vector2 PointOnEdgeClosest(Vector2 point, float offset) {
		Vector2 closest = point;
		float best = float.MaxValue;
		foreach (List<Vector2> ring in rings) {
			for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++) {
				Vector2 p = ClosestOnSegment(point, ring[j], ring[i]);
				if ((p - point).magnitude < best) {
					best = (p - point).magnitude;
					closest = p;
				}
			}
		}
		Vector2 direction = (closest - point).normalized;
		Vector2 moved = closest + direction * offset;
		return PointInside(moved) ? moved : closest - direction * offset;
	}

	/// <summary>
	/// Both ends and the middle inside (or on an edge) and no edge crossed.
	/// </summary>
	public bool LineInside(Vector2 start, Vector2 end) {
		if (!InsideOrOnEdge(start) || !InsideOrOnEdge(end) || !InsideOrOnEdge((start + end) * 0.5f)) {
			return false;
		}
		foreach (List<Vector2> ring in rings) {
			for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++) {
				if (Side(start, end, ring[j]) * Side(start, end, ring[i]) < 0 && Side(ring[j], ring[i], start) * Side(ring[j], ring[i], end) < 0) {
					return false;
				}
			}
		}
		return true;
	}

	private bool InsideOrOnEdge(Vector2 point) {
		return PointInside(point) || (PointOnEdgeClosest(point, 0) - point).magnitude < epsilon;
	}

	private static int Side(Vector2 a, Vector2 b, Vector2 p) {
		float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
		return cross > epsilon ? 1 : (cross < -epsilon ? -1 : 0);
	}

	private static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b) {
		Vector2 ab = b - a;
		float t = Vector2.Dot(p - a, ab) / Mathf.Max(Vector2.Dot(ab, ab), epsilon);
		return a + ab * Mathf.Clamp01(t);
	}
}
